// Namespaces that the member and stock-query pages import and that hold nothing they use. An empty namespace is not
// emitted into an assembly, so they are declared here, in the compilation that imports them.
namespace EVMETOR.ISHOP4.MODEL.DataConstant { }
namespace EVMETOR.BLL.PosBLL { }
namespace EVMETOR.ISHOP4.BLL.CRMBLL { }
namespace EVMETOR.ISHOP4.REPORT { }
