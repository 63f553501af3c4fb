// The controllers write GlobalContext.Gvar where they import only JalviNo.CalteNo.PublicComponent.
global using GlobalContext = JalviNo.CalteNo.PublicComponent.GlobalContext;
// Namespaces that the controllers import and that hold no type of their own yet.
// System.Web.Http.Cors: the Microsoft.AspNet.WebApi.Cors package is not served; the controllers import it
// without using any of its attributes.
namespace System.Web.Http.Cors { }
namespace JalviNo.CalteNo.WebApi.Models { }
namespace JalviNo.CalteNo.WebApi.Common { }
namespace JalviNo.eShop.BLL { }
namespace JalviNo.eShop.Model { }
namespace JalviNo.eShop.PosModel { }
namespace JalviNo.CalteNo.Application.Md { }
namespace JalviNo.CalteNo.Application.Common { }
namespace EVMETOR.eShop.Model { }
namespace JalviNo.CalteNo.Entity.Implementation { }
namespace EVMETOR.ISHOP4.WEBSERVICE.BaseData { }
namespace JalviNo.CalteNo.Entity.Common { }
namespace JalviNo.CalteNo.Entity.Vip { }
namespace JalviNo.CalteNo.Infrastructure.Data.EF { }
namespace JalviNo.CalteNo.PublicComponent.ConfigManager { }
namespace JalviNo.CalteNo.Application.Impl { }
namespace JalviNo.CalteNo.Domain.Common.Repository { }
namespace JalviNo.CalteNo.Domain.Core.UnitOfW { }
namespace JalviNo.CalteNo.WebApi.Members { }
