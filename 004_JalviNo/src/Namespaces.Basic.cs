// Namespaces that the basic-data and operator pages import and that hold nothing they use. An empty namespace is not
// emitted into an assembly, so they are declared here, in the compilation that imports them.
namespace EVMETOR.ISHOP4.ADO.Entity { }
namespace EVMETOR.ISHOP4.BLL.Adm { }
namespace EVMETOR.ISHOP4.MODEL.Adm { }
namespace JalviNo.CalteNo.Infrastructure.Utility { }
namespace JalviNo.CalteNo.Domain.Enum { }
