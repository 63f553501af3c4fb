namespace EVMETOR.WebControlNew
{
    // The pages that import EVMETOR.WebControlNew use the same grid and column types as those that import
    // EVMETOR.WebControl; these names hand on to them.

    /// <summary>数据列（见EVMETOR.WebControl.IDataField）</summary>
    public interface IDataField : EVMETOR.WebControl.IDataField { }

    /// <summary>分页表格（见EVMETOR.WebControl.GridViewEx）</summary>
    public class GridViewEx : EVMETOR.WebControl.GridViewEx { }

    /// <summary>绑定列（见EVMETOR.WebControl.BoundFieldEx）</summary>
    public class BoundFieldEx : EVMETOR.WebControl.BoundFieldEx, IDataField { }

    /// <summary>模板列（见EVMETOR.WebControl.TemplateFieldEx）</summary>
    public class TemplateFieldEx : EVMETOR.WebControl.TemplateFieldEx, IDataField { }

    /// <summary>链接列（见EVMETOR.WebControl.HyperLinkFieldEx）</summary>
    public class HyperLinkFieldEx : EVMETOR.WebControl.HyperLinkFieldEx, IDataField { }

    /// <summary>复选框列（见EVMETOR.WebControl.CheckBoxFieldEx）</summary>
    public class CheckBoxFieldEx : EVMETOR.WebControl.CheckBoxFieldEx, IDataField { }
}
