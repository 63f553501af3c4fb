// Namespaces that the member pieces of PosService (PosService.SaleReturns.cs, PosService.Recharge.asmx.cs) import and that hold
// nothing they use. An empty namespace is not emitted into an assembly, so they are declared here.
namespace JalviNo.CalteNo.Infrastructure.Logging { }
namespace JalviNo.CalteNo.Application.MiniApp { }
namespace JalviNo.CalteNo.Application.Client { }
namespace JalviNo.CalteNo.Entity.Vip { }
