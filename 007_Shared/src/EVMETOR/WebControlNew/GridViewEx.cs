namespace EVMETOR.WebControlNew
{
    // The pages that import EVMETOR.WebControlNew use the same grid and column types as those that import
    // EVMETOR.WebControl; these names hand on to them.

    /// <summary>数据列（见EVMETOR.WebControl.IDataField）</summary>
    public interface IDataField : EVMETOR.WebControl.IDataField { }

    /// <summary>分页表格（见EVMETOR.WebControl.GridViewEx）</summary>
    public class GridViewEx : EVMETOR.WebControl.GridViewEx
    {
        /// <summary>本页数据已被页面改动（待保存）</summary>
        public bool IsChange
        {
            get { return (bool?)ViewState["IsChange"] ?? false; }
            set { ViewState["IsChange"] = value; }
        }

        /// <summary>删除标记列：该列为空的数据行视为已删除</summary>
        public string DeleteFlagColName
        {
            get { return (string)ViewState["DeleteFlagColName"]; }
            set { ViewState["DeleteFlagColName"] = value; }
        }

        /// <summary>本页数据是否有该列</summary>
        public bool CheckExistsColName(string colName)
        {
            return DtSource != null && DtSource.Columns.Contains(colName);
        }
    }

    /// <summary>绑定列（见EVMETOR.WebControl.BoundFieldEx）</summary>
    public class BoundFieldEx : EVMETOR.WebControl.BoundFieldEx, IDataField { }

    /// <summary>模板列（见EVMETOR.WebControl.TemplateFieldEx）</summary>
    public class TemplateFieldEx : EVMETOR.WebControl.TemplateFieldEx, IDataField { }

    /// <summary>链接列（见EVMETOR.WebControl.HyperLinkFieldEx）</summary>
    public class HyperLinkFieldEx : EVMETOR.WebControl.HyperLinkFieldEx, IDataField { }

    /// <summary>复选框列（见EVMETOR.WebControl.CheckBoxFieldEx）</summary>
    public class CheckBoxFieldEx : EVMETOR.WebControl.CheckBoxFieldEx, IDataField { }
}
