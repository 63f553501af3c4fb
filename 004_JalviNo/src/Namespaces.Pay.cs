// The function-key page names the POS function-key model without the namespace that holds it.
global using t_rm_function = EVMETOR.ISHOP4.WEBSERVICE.t_rm_function;
// BranchPaySetting writes GlobalContext.Gvar with a using of JalviNo.CalteNo.PublicComponent, which does not bring in the
// nested namespace GlobalContext.
global using GlobalContext = JalviNo.CalteNo.PublicComponent.GlobalContext;

// A namespace that the commission pages import and that holds nothing they use.
namespace EVMETOR.ISHOP4.BLL.Publication { }
