// Namespaces that the settings pages import and that hold nothing they use. An empty namespace is not emitted into
// an assembly, so they are declared here, in the compilation that imports them.
namespace EVMETOR.ISHOP4.MODEL.Views { }
namespace JalviNo.eShop.FrameWorkLib.Log4Net { }
namespace JalviNo.CalteNo.WebAPI { }
namespace JalviNo.CalteNo.Entity.Implement.Pos.Pub { }
namespace ServerControl { }
namespace EVMETOR.AjaxControls { }
