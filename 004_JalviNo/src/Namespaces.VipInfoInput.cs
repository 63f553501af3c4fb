// A namespace that the member record card imports and that holds nothing it uses. An empty namespace is not emitted
// into an assembly, so it is declared here, in the compilation that imports it.
namespace EVMETOR.ISHOP4.DAL.Vip { }
