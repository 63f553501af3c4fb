using System;
using System.Data;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EVMETOR.WebControlNew
{
    /// <summary>
    /// 分页表格：DataTableBing调用页面的“控件ID_Bind”方法取本页数据（DtSource、RowCount）后绑定，
    /// 表格下方输出页码，点页码回发后按新页号重新取数
    /// </summary>
    public class GridViewEx : GridView
    {
        /// <summary>点页码时先执行的客户端脚本</summary>
        public string PageButtenClick
        {
            get { return (string)ViewState["PageButtenClick"] ?? string.Empty; }
            set { ViewState["PageButtenClick"] = value; }
        }

        /// <summary>当前页号（从0开始）</summary>
        public int CurrentPageIndex
        {
            get { return (int?)ViewState["CurrentPageIndex"] ?? 0; }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        /// <summary>总行数</summary>
        public int RowCount
        {
            get { return (int?)ViewState["RowCount"] ?? 0; }
            set { ViewState["RowCount"] = value; }
        }

        /// <summary>本页数据</summary>
        public DataTable DtSource { get; set; }

        /// <summary>
        /// 调用页面的“控件ID_Bind”方法取数，再绑定本页数据
        /// </summary>
        public void DataTableBing()
        {
            MethodInfo bind = null;
            for (Type t = Page.GetType(); t != null && bind == null; t = t.BaseType)
            {
                bind = t.GetMethod(ID + "_Bind", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            if (bind == null)
            {
                throw new MissingMethodException(Page.GetType().Name, ID + "_Bind");
            }
            try
            {
                bind.Invoke(Page, null);
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            DataSource = DtSource;
            DataBind();
        }

        /// <summary>
        /// 清空表格（首次打开、未查询时）
        /// </summary>
        public void ResetEmptyData()
        {
            CurrentPageIndex = 0;
            RowCount = 0;
            DtSource = null;
            DataSource = null;
            DataBind();
        }

        protected override void RaisePostBackEvent(string eventArgument)
        {
            int page;
            if (eventArgument != null && eventArgument.StartsWith("Page$") && int.TryParse(eventArgument.Substring(5), out page))
            {
                CurrentPageIndex = page;
                DataTableBing();
                return;
            }
            base.RaisePostBackEvent(eventArgument);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            int size = PageSize > 0 ? PageSize : 10;
            int pages = (RowCount + size - 1) / size;
            if (pages <= 1)
            {
                return;
            }
            writer.Write("<div class=\"pager\">");
            for (int i = 0; i < pages; i++)
            {
                if (i == CurrentPageIndex)
                {
                    writer.Write("<span>" + (i + 1) + "</span> ");
                }
                else
                {
                    writer.Write("<a href=\"javascript:void(0)\" onclick=\"" + System.Web.HttpUtility.HtmlAttributeEncode(PageButtenClick + Page.ClientScript.GetPostBackEventReference(this, "Page$" + i)) + "\">" + (i + 1) + "</a> ");
                }
            }
            writer.Write("</div>");
        }
    }
}
