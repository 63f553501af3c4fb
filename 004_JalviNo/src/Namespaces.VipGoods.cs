// Namespaces that the member gift pages import and that hold nothing they use (see Namespaces.Vip.cs).
namespace EVMETOR.APP { }
namespace EVMETOR.DAL { }
