// Namespaces that the item pages import and that hold nothing they use yet (see Namespaces.Pos.cs).
namespace EVMETOR.BM.Export { }
namespace EVMETOR.ISHOP4.BLL.ReportBLL { }
namespace EVMETOR.ISHOP4.BLL.SHBLL { }
namespace EVMETOR.ISHOP4.Common { }
namespace EvmetorPayCore.WxPay { }
namespace ControlLibrary { }
