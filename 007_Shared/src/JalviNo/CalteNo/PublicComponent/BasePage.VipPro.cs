/*
 * Builds grid columns from numbered system parameters, serving both the member property columns
 * and the item property columns.
 */
using System.Collections.Generic;
using EVMETOR.WebControl;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.PublicComponent
{
    public partial class BasePage
    {
        /// <summary>
        /// 启用的会员属性列（系统参数annex_property1~10，值为“1|名称”时启用），绑定t_rm_vip_info的annex_property1~10
        /// </summary>
        public List<BoundFieldEx> GetVipProColumn()
        {
            // Checks ten parameters, annex_property1 to annex_property10.
            return ProColumns("annex_property", "annex_property", 10);
        }

        /// <summary>
        /// 系统参数setKey1~count中值为“1|名称”的项，各为绑定fieldPrefix加序号的列，标题为名称
        /// </summary>
        private List<BoundFieldEx> ProColumns(string setKey, string fieldPrefix, int count)
        {
            var list = new List<BoundFieldEx>();
            for (int i = 1; i <= count; i++)
            {
                string set = PubClass.GetSystemValue(setKey + i).Trim();
                // For "1|Color" the header is "Color", since Substring(2) skips the flag and the
                // separator; "1|" and "0|Color" give no column.
                if (set.StartsWith("1") && set.Length > 2)
                {
                    // Data field, column name and sort expression are all the prefix plus the
                    // index, such as annex_property3.
                    list.Add(new BoundFieldEx { DataField = fieldPrefix + i, ColName = fieldPrefix + i, HeaderText = set.Substring(2), SortExpression = fieldPrefix + i });
                }
            }
            return list;
        }
    }
}
