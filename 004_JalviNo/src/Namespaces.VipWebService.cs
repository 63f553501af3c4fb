// Namespaces that VipWebService.asmx.cs imports and that hold nothing it uses. An empty namespace is not emitted
// into an assembly, so they are declared here, in the compilation that imports them.
namespace EVMETOR.ISHOP4.Attributes { }
namespace EVMETOR.ISHOP4.BUS { }
namespace EVMETOR.ISHOP4.Common.BaseFactory { }
namespace EVMETOR.ISHOP4.Common.Enums.Config { }
namespace EVMETOR.ISHOP4.Common.Enums.Vip { }
namespace EVMETOR.ISHOP4.WEBSERVICE.Common { }
namespace EVMETOR.ISHOP4.WEBSERVICE.Entity { }
namespace EVMETOR.ISHOP4.WEBSERVICE.RC.Models { }
namespace EVMETOR.ISHOP4.WEBSERVICE.RC.Utils { }
namespace EVMETOR.ISHOP4.WEBSERVICE.User { }
namespace EVMETOR.NG.Base.Logging { }
namespace JalviNo.CalteNo.Application.Core.DbContext { }
namespace JalviNo.CalteNo.Domain.Core.Entities { }
namespace JalviNo.CalteNo.Domain.Core.Identity { }
namespace JalviNo.CalteNo.Entity.Entities { }
namespace JalviNo.CalteNo.Entity.Repositories { }
namespace JalviNo.CalteNo.PublicComponent.WXFunction { }
namespace JalviNo.CalteNo.WebApi.Const { }
namespace JalviNo.CalteNo.WebApi.Models { }
namespace JalviNo.CalteNo.WebApi.Utils { }
namespace JalviNo.eShop.PosModel.Dtos { }
namespace JalviNo.eShop.PosModel.Models { }
