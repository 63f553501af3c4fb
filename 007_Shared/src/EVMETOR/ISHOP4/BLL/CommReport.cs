using System.Data;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 报表打印：页面填入菜单、表格列、报表参数和数据后放入会话（Session["pintQryData"]），由RdlcDoc/ReportShow.aspx显示
    /// </summary>
    public class CommReport
    {
        /// <summary>菜单号（报表标题等取自菜单）</summary>
        public string menuId;

        /// <summary>打印的列（表格的列：标题、绑定字段、是否显示/打印）</summary>
        public DataControlFieldCollection listDf;

        /// <summary>报表参数（操作员、标题、查询时间等），可为空</summary>
        public ReportParameter[] rptParam;

        /// <summary>打印的数据</summary>
        public DataTable dtdata;

        /// <summary>表头下另外显示的说明（如查询日期）</summary>
        public string OtherShowInfo;
    }
}
