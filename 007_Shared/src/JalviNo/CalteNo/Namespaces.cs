// Namespaces that the library's files import and that hold no type of their own yet.
namespace JalviNo.CalteNo.Core { }
namespace JalviNo.CalteNo.Entity.DTO.Output { }
namespace JalviNo.CalteNo.Entity.Enumeration { }
namespace JalviNo.CalteNo.ISHOP4.DAL { }
