/*
 * Grid helpers shared by back-office pages, covering query conditions, the column settings dialog,
 * item property columns, a selection column and export reshaping. The export helper rewrites a
 * result table in place so that it matches the visible bound columns of a grid.
 */
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.PublicComponent
{
    /// <summary>
    /// 后台页面基类：数据权限条件、列设置窗口、商品属性列、全选列
    /// </summary>
    public partial class BasePage
    {
        /// <summary>
        /// 加入当前操作员的数据权限条件：DataGrantType（数据权限类型）、ItemClsDataGrant（类别权限）、ItemBrandDataGrant（品牌权限）
        /// </summary>
        public void GetDataGrantConditions(ref Dictionary<string, string> conditions)
        {
            // Overwrites any entries already present under these three keys.
            conditions["DataGrantType"] = GVar.DataGrantType;
            conditions["ItemClsDataGrant"] = GVar.ItemClsDataGrant;
            conditions["ItemBrandDataGrant"] = GVar.ItemBrandDataGrant;
        }

        /// <summary>
        /// 打开表格的列设置窗口（CommonPage/ColumnsSetting.aspx），关闭后点refreshButtonId按钮刷新表格
        /// </summary>
        public static void OpenColumnsSettingWindow(string menuId, int colType, string operId, GridViewEx grid, Page page, string refreshButtonId, string pageName = null)
        {
            ColumnsSetting.CheckSettings(menuId, colType, operId, grid);
            // menuId, operId and page name are URL-encoded; colType is appended as a plain number.
            string url = "../../CommonPage/ColumnsSetting.aspx?menuId=" + HttpUtility.UrlEncode(menuId) + "&colType=" + colType
                + "&operId=" + HttpUtility.UrlEncode(operId) + "&page=" + HttpUtility.UrlEncode(pageName ?? string.Empty);
            // Where showModalDialog exists, the script waits for the dialog to close before
            // clicking refresh; the try/catch ignores a missing refresh button.
            RegisterJs("var ret=window.showModalDialog ? window.showModalDialog('" + url + "','','dialogWidth:600px;dialogHeight:500px') : window.open('" + url + "');"
                + "try{document.getElementById('" + refreshButtonId + "').click();}catch(e){}", page);
        }

        /// <summary>
        /// 启用的商品属性列（系统参数item_pro_code1~9，值为“1|名称”时启用），绑定t_bd_item_info的pro_code1~9
        /// </summary>
        public List<BoundFieldEx> GetItemProColumn()
        {
            return ProColumns("item_pro_code", "pro_code", 9);
        }

        /// <summary>
        /// 查询结果加上选择列（全部未选），供表格的复选框列绑定
        /// </summary>
        public void SetPagingModelCheckAll(PagingBase pageModel, string checkColumn)
        {
            DataTable dt = pageModel.ResultDt;
            // Does nothing for a null table or when the column already exists, so a second call
            // keeps existing checks.
            if (dt != null && !dt.Columns.Contains(checkColumn))
            {
                // DefaultValue covers rows added later; it is set after Add, so rows already
                // present still need the loop below.
                dt.Columns.Add(checkColumn, typeof(bool)).DefaultValue = false;
                foreach (DataRow row in dt.Rows)
                {
                    row[checkColumn] = false;
                }
            }
        }

        /// <summary>
        /// 导出前整理查询结果：只留表格中显示的绑定列，按表格顺序排列，列名换成标题
        /// </summary>
        protected virtual DataTable DataTableFormat(DataTable targetDt, DataControlFieldCollection formatCols)
        {
            var kept = new List<string>();
            foreach (DataControlField col in formatCols)
            {
                var bound = col as BoundField;
                if (bound != null && bound.Visible && targetDt.Columns.Contains(bound.DataField))
                {
                    // Moving each kept column to position kept.Count packs kept columns at the
                    // front in grid order.
                    targetDt.Columns[bound.DataField].SetOrdinal(kept.Count);
                    targetDt.Columns[bound.DataField].ColumnName = bound.HeaderText;
                    kept.Add(bound.HeaderText);
                }
            }
            // Everything past the kept block is dropped: with columns a,b,c,d and a grid showing c
            // then a, the loop yields c,a,b,d and the removal leaves c,a.
            while (targetDt.Columns.Count > kept.Count)
            {
                targetDt.Columns.RemoveAt(kept.Count);
            }
            return targetDt;
        }

        /// <summary>
        /// 导出文件的目录（站点的ExportFiles），没有时建立
        /// </summary>
        protected string generateExportDir()
        {
            // CreateDirectory returns the existing directory when present, so every export can
            // call it.
            return System.IO.Directory.CreateDirectory(Server.MapPath("~/ExportFiles")).FullName;
        }
    }
}
