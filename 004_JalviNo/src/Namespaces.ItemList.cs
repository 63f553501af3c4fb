// Namespaces that BasItemList imports and that hold nothing they use (see Namespaces.Pos.cs).
namespace ImportExport { }
namespace JalviNo.CalteNo.Domain.Admin.Implement.Open { }
