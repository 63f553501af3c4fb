// Namespaces that the library's files import and that hold no type of their own yet.
namespace JalviNo.CalteNo.Common.BaseCodeDict { }
namespace JalviNo.CalteNo.Common.ExceptionHelper { }
