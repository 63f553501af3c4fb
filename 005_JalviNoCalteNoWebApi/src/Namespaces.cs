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
