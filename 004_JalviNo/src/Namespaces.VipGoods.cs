// Namespaces that the member gift and marketing-plan pages import and that hold nothing they use (see Namespaces.Vip.cs).
namespace EVMETOR.APP { }
namespace EVMETOR.DAL { }
namespace ProCode_Vip { }
