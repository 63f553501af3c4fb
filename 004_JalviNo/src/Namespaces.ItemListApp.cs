// Namespaces that BasItemListApp imports and that hold nothing it uses yet (see Namespaces.Pos.cs).
namespace EvmetorPayCore.Model { }
namespace EvmetorPayCore.Dto { }
namespace JalviNo.CalteNo.Entity.Enum { }
namespace JalviNo.CalteNo.Entity.Interface { }
namespace JalviNo.CalteNo.Common.LogService { }
