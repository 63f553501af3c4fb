// The controllers write GlobalContext.Gvar where they import only JalviNo.CalteNo.PublicComponent.
global using GlobalContext = JalviNo.CalteNo.PublicComponent.GlobalContext;
// The POS controller pieces write TraceLevel.X for the trace categories of JalviNo.CalteNo.Common.TraceLevel (also
// where they import both JalviNo.CalteNo.Common and the filter namespace), and Filters.Pos.Trace for the Trace filter.
global using TraceLevel = JalviNo.CalteNo.Common.TraceLevel;
global using Filters = JalviNo.CalteNo.WebApi.Common.Filters;
// POSController.cs writes CommonBLL.Begin/Log without importing EVMETOR.ISHOP4.BLL.
global using CommonBLL = EVMETOR.ISHOP4.BLL.CommonBLL;
// POSController.Upgrade.cs writes DBHelper without importing EVMETOR.ISHOP4.DAL.
global using DBHelper = EVMETOR.ISHOP4.DAL.DBHelper;
// The POS pieces import both EVMETOR.ISHOP4.MODEL and EVMETOR.ISHOP4.WEBSERVICE; their member is the POS one.
global using t_rm_vip_info = EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_info;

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

namespace JalviNo.CalteNo.Host.Api.Controllers { }
namespace JalviNo.eShop.PosModel.payment { }

namespace JalviNo.eShop.PosModel.WvVipCard { }
namespace JalviNo.CalteNo.PublicComponent.Http { }
namespace JalviNo.CalteNo.Entity.Enum { }
namespace JalviNo.CalteNo.Entity.PO.Pos { }
namespace JalviNo.CalteNo.Application.Interface.Sys { }
namespace JalviNo.CalteNo.Domain.Service.Sys { }
namespace EVMETOR.ISHOP4.WEBSERVICE.SISService.eshop { }
namespace EVMETOR.Payments { }
namespace JalviNo.eShop.FrameWorkLib.BillRule { }
namespace JalviNo.CalteNo.Entity.Base { }
namespace JalviNo.CalteNo.Entity.Employee { }
namespace JalviNo.CalteNo.Entity.Promotion { }
namespace JalviNo.CalteNo.Entity.POS.DTO { }
namespace JalviNo.CalteNo.Entity.Blog { }
namespace JalviNo.CalteNo.Entity.Member { }
namespace JalviNo.CalteNo.Domain.Member { }
namespace JalviNo.eShop.PosModel.Sales { }
namespace ISHOP4.WEBSERVICE { }
namespace JalviNo.CalteNo.Common.Security { }
namespace Evmetor.Payments.WebApi.Client { }
namespace JalviNo.CalteNo.Entity.Vip { }
namespace EVMETOR.ISHOP4.MODEL.Vip { }
namespace JalviNo.CalteNo.Dtm.Api { }
namespace SJ.EYBaby.Rtm.Api { }
namespace JalviNo.CalteNo.Entity.DTM { }
