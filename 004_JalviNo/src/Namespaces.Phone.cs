// Namespaces that the mobile pages (PhoneWeb2) import and that hold nothing they use. An empty namespace is not emitted
// into an assembly, so they are declared here, in the compilation that imports them.
namespace JalviNo.CalteNo.Domain.Model { }
namespace JalviNo.CalteNo.Infrastructure.ResponseMode { }
namespace JalviNo.CalteNo.Infrastructure.RequestMode { }
namespace JalviNo.CalteNo.Infrastructure.Utility { }
namespace JalviNo.CalteNo.Application.IService { }
namespace JalviNo.CalteNo.Web.PhoneWeb2.Utility { }
namespace EVMETOR.ISHOP4.DALFactory { }
namespace EVMETOR.ISHOP4.WEBSERVICE.WebService { }
namespace Aspose.Cells { }
