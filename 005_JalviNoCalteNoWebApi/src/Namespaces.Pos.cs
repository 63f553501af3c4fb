// DownLoadController writes FileOper without importing JalviNo.CalteNo.Common.
global using FileOper = JalviNo.CalteNo.Common.FileOper;
// ToolsController writes t_bd_item_info without importing EVMETOR.ISHOP4.MODEL.
global using t_bd_item_info = EVMETOR.ISHOP4.MODEL.t_bd_item_info;
// POSController.QueueCalling writes SearchModel (the appointment query of DRController) importing only JalviNo.CalteNo.WebApi.DR.
global using SearchModel = JalviNo.CalteNo.WebApi.DR.Models.SearchModel;

// Namespaces that the POS controller pieces from CountCardUse to SavPayLogin, Tools, DownLoad and UpLoad import and that hold no type of their own yet.
// (a parent namespace is declared by its child).
namespace EVMETOR.ISHOP4.BLL.Model { }
namespace EVMETOR.ISHOP4.MODEL.Common { }
namespace EVMETOR.ISHOP4.MODEL.Report { }
namespace Evmetor.Payments.Bandit { }
namespace Evmetor.Payments.SF { }
namespace JalviNo.CalteNo.Application.Core.Pay { }
namespace JalviNo.CalteNo.Application.RefundMerge { }
namespace JalviNo.CalteNo.Common.Attritute { }
namespace JalviNo.CalteNo.Common.Log { }
namespace JalviNo.CalteNo.Common.PrintSocket { }
namespace JalviNo.CalteNo.Domain.Core.Bus { }
namespace JalviNo.CalteNo.Domain.Core.Queries { }
namespace JalviNo.CalteNo.Infrastructure.WebServices { }
namespace JalviNo.CalteNo.WebApi.BLL { }
namespace JalviNo.CalteNo.WebApi.Common.Utility { }
namespace JalviNo.CalteNo.WebApi.Common.ZipHelper { }
namespace JalviNo.eShop.FrameWorkLib.Pos { }
namespace JalviNo.eShop.PosModel.AdmArchWorkbench { }
namespace JalviNo.eShop.PosModel.BossX { }
namespace JalviNo.eShop.PosModel.CashierOperation { }
namespace JalviNo.eShop.PosModel.CashierOrderRefund { }
namespace JalviNo.eShop.PosModel.Common { }
namespace JalviNo.eShop.PosModel.CrmFlow { }
namespace JalviNo.eShop.PosModel.CrmFlowStream { }
namespace JalviNo.eShop.PosModel.CrmJFSJZZ { }
namespace JalviNo.eShop.PosModel.CrmVipLock { }
namespace JalviNo.eShop.PosModel.NonsensitiveUnion { }
namespace JalviNo.eShop.PosModel.NtUnionPay { }
namespace JalviNo.eShop.PosModel.Param { }
namespace JalviNo.eShop.PosModel.PosOrder { }
namespace JalviNo.eShop.PosModel.Prc { }
namespace JalviNo.eShop.PosModel.RefundOrder3 { }
namespace JalviNo.eShop.PosModel.RefundPay { }
namespace JalviNo.eShop.PosModel.VipLabel { }
namespace JalviNo.eShop.PosModel.VipPay { }
namespace JalviNo.eShop.PosModel.VipSearch { }
namespace JalviNo.eShop.PosModel.VipUpdate { }
namespace JalviNo.eShop.PosModel.VipValPointR { }
namespace JalviNo.eShop.PosModel.VipXF { }
namespace JalviNo.eShop.PosModel.WarLicense { }
namespace JalviNo.eShop.PosModel.Weixin { }
namespace JalviNo.eShop.PosModel.WxInvoice { }
namespace JalviNo.eShop.PosModel.XFGetVip { }
namespace JalviNo.eShop.PosModel.YsVipMkt { }
namespace JalviNo.eShop.PosModel.gzbss { }
namespace JalviNo.eShop.PosModel.mkt { }
namespace JalviNo.eShop.PosModel.patent { }
namespace JalviNo.CalteNo.Domain.VIP.Query { }
namespace JalviNo.eShop.PosModel.Erp.so { }
namespace JalviNo.CalteNo.WebApi.Common.Util.ApiMaticRealize { }
namespace JalviNo.eShop.PosModel.Cashier.Refund { }
namespace EVMETOR.ISHOP4.BLL.Posprint.Object.Entity { }
namespace JalviNo.CalteNo.Application.Business.Impl { }
namespace JalviNo.CalteNo.Application.Dtos.PosService { }
namespace JalviNo.CalteNo.Application.Pos.ExceptionTrack { }
namespace JalviNo.CalteNo.WebApi.Controllers.PosController { }
namespace WxPayAPI { }
// zlib.net (not served on NuGet): DownLoad, QueueCalling and SavPayLogin import it without using any of its types.
namespace zlib.net { }
