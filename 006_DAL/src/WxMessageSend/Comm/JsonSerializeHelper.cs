/*
 * Serializes a DataTable to a JSON array with one object per row, keyed by lower-cased column
 * names. A column named "checked" in any letter case becomes a boolean that is false only for
 * DBNull. Every other value becomes its lower-cased string, so numbers, dates and text all arrive
 * as lowercase strings and DBNull arrives as "".
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Data;

namespace WxMessageSend.Comm
{
    public class JsonSerializeHelper
    {
        public string Serialize(DataTable dt)
        {
            JavaScriptSerializer jss = new JavaScriptSerializer();
            List<Dictionary<string, object>> lstRows = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictRow = null;
            foreach (DataRow dr in dt.Rows)
            {
                dictRow = new Dictionary<string, object>();
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ColumnName.ToLower()=="checked")
                    {
                        dictRow.Add(dc.ColumnName.ToLower(), dr[dc] == DBNull.Value ? false:true);
                    }
                    else
                    {
                        dictRow.Add(dc.ColumnName.ToLower(), dr[dc].ToString().ToLower());
                    }
                    
                }
                lstRows.Add(dictRow);
            }
            return jss.Serialize(lstRows);
        }
    }
}
