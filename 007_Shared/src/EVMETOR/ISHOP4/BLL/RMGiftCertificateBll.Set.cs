/*
 * Lists, checks and deletes gift certificate settings in t_rm_gift_cert_set. Issued certificates
 * in t_rm_gift_cert are only counted, not changed here. The list takes its filters from a
 * dictionary of strings, and an empty value switches a filter off.
 */
using System;
using System.Collections.Generic;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 礼券设置（t_rm_gift_cert_set，按券编码；发放的礼券在t_rm_gift_cert）
    /// </summary>
    public partial class RMGiftCertificateBll
    {
        /// <summary>
        /// 礼券设置列表：操作日期、券编码、发放状态、使用场景、备注、券类别（含下级）过滤，分页
        /// </summary>
        public PagingBase GetGiftCertList(PagingBase pageModel, Dictionary<string, string> conds)
        {
            // Missing keys read as empty strings, so callers pass only the filters they use. A
            // null conds throws on first use.
            Func<string, string> v = k => conds.ContainsKey(k) ? conds[k] : string.Empty;
            // Dates are converted in SQL. The end date adds one day with a strict less-than, so
            // every row on the end day is kept. Code and memo match anywhere in the text, and the
            // category matches as a prefix, taking subcategories.
            return PagingQuery.Fill(pageModel, "cert_code, cert_clsno, send_status, usedscene, memo, oper_date",
                "FROM t_rm_gift_cert_set WHERE (@d1 = '' OR oper_date >= CONVERT(datetime, @d1)) AND (@d2 = '' OR oper_date < DATEADD(day, 1, CONVERT(datetime, @d2)))"
                + " AND (@code = '' OR cert_code LIKE '%' + @code + '%') AND (@status = '' OR send_status = @status) AND (@scene = '' OR usedscene = @scene)"
                + " AND (@memo = '' OR memo LIKE '%' + @memo + '%') AND (@cls = '' OR cert_clsno LIKE @cls + '%')",
                "cert_code", new[] { "cert_code", "cert_clsno", "send_status", "usedscene", "memo", "oper_date" },
                DBHelper.Param("@d1", v("oper_date_start")), DBHelper.Param("@d2", v("oper_date_end")), DBHelper.Param("@code", v("cert_code")),
                DBHelper.Param("@status", v("send_status")), DBHelper.Param("@scene", v("usedscene")), DBHelper.Param("@memo", v("memo")),
                DBHelper.Param("@cls", v("cert_clsno")));
        }

        /// <summary>
        /// 此券编码是否已发放礼券
        /// </summary>
        public bool CertCodeIsExsistGiftNo(string certCode)
        {
            // True as soon as one issued certificate in t_rm_gift_cert carries this code.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_gift_cert WHERE cert_code = @code",
                DBHelper.Param("@code", certCode))) > 0;
        }

        /// <summary>
        /// 删除礼券设置
        /// </summary>
        public void DeleteCertSet(string certCode)
        {
            // Deletes the setting without checking here whether certificates were issued for it.
            DBHelper.ExecuteNonQuery("DELETE FROM t_rm_gift_cert_set WHERE cert_code = @code", DBHelper.Param("@code", certCode));
        }
    }
}
