/*
 * Serves the POS endpoints for pickup and gift certificates, for member certificate counts and for
 * item barcode lookups. Most endpoints pass their arguments to the shared `bll` object, set a
 * fixed TableName on the DataTable it returns, and send it back as the string from
 * DataTableConvertor.ToBinaryString. Some endpoints take their input from the request body through
 * GetPostData instead of from parameters. The endpoints that do their own work are
 * GetPosCertficateDataTable and GiftCertL. GetPosCertficateDataTable builds certificate numbers,
 * using the nested CertNoRandom for its random kinds. GiftCertL checks whether a certificate may
 * be used before it returns the goods the certificate allows. The private getCardInfo turns a
 * member card lookup into a t_rm_vip_info object.
 */
namespace JalviNo.CalteNo.WebApi.Rtm
{
    #region 引用命名空间

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web.Http;
    using Newtonsoft.Json;
    using JalviNo.CalteNo.Application.Core;
    using JalviNo.CalteNo.Domain;
    using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
    using JalviNo.eShop.PosModel;
    using JalviNo.eShop.PosModel.common;
    using EVMETOR.ISHOP4.MODEL;
    using EVMETOR.ISHOP4.MODEL.Prc;
    using EVMETOR.ISHOP4.WEBSERVICE;
    using t_rm_vip_info = EVMETOR.ISHOP4.MODEL.t_rm_vip_info;
    #endregion

    //
    //  Pos相关API
    //      --- 会员，会员类相关
    //

    public partial class POSController
    {
        /// <summary>
        /// Looks up one member card as seen by the given operator, branch and area, and returns the
        /// first matching row as a t_rm_vip_info, or null when nothing matches. The operator's
        /// sale_flag and sale_id go into the query parameters alongside the area and branch
        /// settings.
        /// </summary>
        private t_rm_vip_info getCardInfo(string card_id, string branchNo, EVMETOR.ISHOP4.BLL.RMVipInfoBll bll, string IsVipOnly, string areaNo, string operId, string branchTradeType)
        {
            // The area-management switch falls back to "0" when the system value is not set.
            string vipManageByArea = this.GetSystemValue(SystemKeyConstants.vip_manage_by_area, "0");

            // These defaults stay in force when the operator lookup returns no row: sale_flag
            // stays true and sale_id stays empty.
            bool sale_flag = true;
            string sale_id = "";
            //操作员信息
            DataTable dtOper = new EVMETOR.ISHOP4.BLL.SYSOperatorBll().SelectOperatorById(operId);
            if (dtOper != null && dtOper.Rows.Count > 0)
            {
                string strSaleFlag = (dtOper.Rows[0]["sale_flag"] ?? "").ToString();
                // bool.TryParse accepts only the words true or false, in any letter case. A stored
                // value such as "1" or an empty cell therefore turns sale_flag off.
                if (!bool.TryParse(strSaleFlag, out sale_flag))
                {
                    sale_flag = false;
                }

                sale_id = (dtOper.Rows[0]["sale_id"] ?? "").ToString();
            }

            // The keys must match the names that GetOldCardVipInfo reads. Boolean values are
            // passed as "True" or "False" text, and isAreaLogin is always sent as "False".
            var para = new Dictionary<string, string>
            {
                {"condition", card_id},
                {"condition2", ""},
                {"isAreaLogin", false.ToString()},
                {"vipManageByArea", vipManageByArea},
                {"isVipOnly", IsVipOnly},
                {"currentBranchTradeType", branchTradeType},
                {"loginBranchNo", branchNo},
                {"areaNo", areaNo},
                {"oper_id", operId},
                {"sale_flag", sale_flag.ToString()},
                {"sale_id", sale_id}
            };
            // The literal 1 is passed through unchanged as the first argument of the query.
            DataTable dt = bll.GetOldCardVipInfo(1, para);

            // Both a null result and an empty table mean the card was not found, and the caller
            // receives null.
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }
            t_rm_vip_info info = new t_rm_vip_info();
            // Only the first row is used. The text fields go through ToString, so a DBNull cell
            // becomes an empty string rather than null.
            info.card_id = dt.Rows[0]["card_id"].ToString();
            info.card_no = dt.Rows[0]["card_no"].ToString();
            info.vip_name = dt.Rows[0]["vip_name"].ToString();
            info.social_id = dt.Rows[0]["social_id"].ToString();
            info.vip_tel = dt.Rows[0]["mobile"].ToString();
            info.residual_amt = dt.Rows[0]["residual_amt"].ToString();
            info.card_status = dt.Rows[0]["card_status"].ToString();
            info.card_type = dt.Rows[0]["card_type"].ToString();
            // The numeric and date fields are assigned only when the cell is not DBNull, so they
            // keep their defaults otherwise. The values pass through text, which means Convert
            // parses them with the current culture.
            if (dt.Rows[0]["save_amt"] != DBNull.Value) info.save_amt = Convert.ToDecimal(dt.Rows[0]["save_amt"].ToString());
            if (dt.Rows[0]["oper_date"] != DBNull.Value) info.oper_date = Convert.ToDateTime(dt.Rows[0]["oper_date"].ToString());
            if (dt.Rows[0]["now_acc_num"] != DBNull.Value) info.now_acc_num = Convert.ToDecimal(dt.Rows[0]["now_acc_num"].ToString());
            if (dt.Rows[0]["acc_num"] != DBNull.Value) info.acc_num = Convert.ToDecimal(dt.Rows[0]["acc_num"].ToString());
            if (dt.Rows[0]["dec_num"] != DBNull.Value) info.dec_num = Convert.ToDecimal(dt.Rows[0]["dec_num"].ToString());
            return info;
        }

        #region GetCertBaseInfo 获取提货券基本信息
        /// <summary>
        /// 获取提货券基本信息
        /// </summary>
        /// <param name="cert_code">提货券类型</param>
        /// <returns>
        /// <see cref="DataTable"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetCertBaseInfo(string cert_code)
        {
            // The TableName is set before serializing so that the client can tell which result
            // table it received.
            DataTable dt = bll.GetCertBaseInfo(cert_code);
            dt.TableName = "GetCertBaseInfo";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region GetCertUseBranch 获取适用分店信息
        /// <summary>
        /// 获取适用分店信息
        /// </summary>
        /// <param name="cert_code">提货券类型</param>
        /// <returns>
        /// <see cref="DataTable"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetCertUseBranch(string cert_code)
        {
            DataTable dt = bll.GetCertUseBranch(cert_code);
            dt.TableName = "GetCertLimitGoods";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region GetCertLimitGoods 获取可用商品设置
        /// <summary>
        /// 获取可用商品设置
        /// </summary>
        /// <param name="cert_code">提货券类型</param>
        /// <returns>
        /// <see cref="DataTable"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetCertLimitGoods(string cert_code)
        {
            DataTable dt = bll.GetCertLimitGoods(cert_code);
            dt.TableName = "GetCertLimitGoods";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region GetCertLimitService 取可用服务项目
        /// <summary>
        /// 取可用服务项目
        /// </summary>
        /// <param name="cert_code">提货券类型</param>
        /// <returns>
        /// <see cref="DataTable"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetCertLimitService(string cert_code)
        {
            DataTable dt = bll.GetCertLimitService(cert_code);
            dt.TableName = "GetCertLimitService";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region GetMemberUsedCertNums 获取会员券已使用次数
        /// <summary>
        /// 获取会员券已使用次数
        /// </summary>
        /// <param name="card_id">会员ID</param>
        /// <param name="certCode">提货券编码</param>
        /// <returns>
        /// <see cref="int"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public int GetMemberUsedCertNums(String card_id, String certCode)
        {
            // Passes straight through to the business layer; the count comes back without any
            // change.
            return bll.GetMemberUsedCertNums(card_id, certCode);
        }
        #endregion

        #region GetMemberGotCertNumsForAll获取会员券已领取次数
        /// <summary>
        /// 获取会员券已领取次数
        /// </summary>
        /// <param name="card_id">会员ID</param>
        /// <param name="certCode">提货券编码</param>
        /// <returns>
        /// <see cref="int"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public int GetMemberGotCertNumsForAll(String card_id, String certCode)
        {
            // Same pass-through pattern as the used-count endpoint, but it asks for the number of
            // times the certificate has been received.
            return bll.GetMemberGotCertNumsForAll(card_id, certCode);
        }
        #endregion

        #region GetMemberUsedNumFromGift 取会员已领用该礼品券次数
        /// <summary>
        /// 取会员已领用该礼品券次数
        /// </summary>
        /// <param name="certCode">领用券编号</param>
        /// <returns>
        /// <see cref="int"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public int GetMemberUsedNumFromGift(String certCode)
        {
            // The card id comes from the request body, while the certificate code comes from the
            // parameter. The business call takes them in the order certCode, then card_id.
            string card_id = GetPostData<string>();
            return bll.GetMemberUsedNumFromGift(certCode, card_id);
        }
        #endregion


        #region GetPosCertficateDataTable 读取领用券号
        /// <summary>
        /// 读取领用券号
        /// </summary>
        /// <param name="certCode">领用券,2013-10-23 可以支持领用券字符串中多张领用券的支持， 逗号分离</param>
        /// <param name="certNum">获取领用券数量, 2013-10-23 可以支持领用券字符串中多张领用券的支持 ,逗号分离</param>
        /// <returns>
        /// <see cref="DataTable"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetPosCertficateDataTable(String certCode, String certNum,string branchNo)
        {
            // The result table starts with no columns. It takes its schema from the first
            // certificate template that is found.
            DataTable dtReturn = new DataTable();
            // Collects every random number produced during this request, across all codes, so that
            // repeats can be rejected.
            List<String> listGenNos = new List<string>();
            // 与传入的领用券数量是相同的， 也是用逗号隔开，与领用券种类对应的
            int i = 0;
            // certCode and certNum are parallel comma lists, so certNum needs at least as many
            // entries as certCode. For example, "A,B" with "2,1" asks for two certificates of A
            // and one of B.
            while (i < certCode.Split(',').Length)
            {

                DataTable dt1 = new DataTable();

                string singcerCode = certCode.Split(',')[i];
                // The count is read as a decimal and then converted to int, with ties rounding to
                // the even number. For example, "2.00" gives 2 and "2.5" gives 2.
                int intCertNum = Convert.ToInt32(Convert.ToDecimal(certNum.Split(',')[i]));

                // dtCert is the template row that gets copied once for each certificate. dtGenInfo
                // holds the numbering rule: gen_type, random_num, prefix, and the other numbering
                // fields.
                DataTable dtCert = bll.GetPosCertficateDataTable(singcerCode);
                DataTable dtGenInfo = bll.GetCertGenSetInfo(singcerCode);
                // A code whose template or numbering rule is missing contributes no rows. The same
                // happens when its gen_type matches none of the branches below, because dt1 then
                // stays empty.
                if (dtCert.Rows.Count > 0 && dtGenInfo.Rows.Count > 0)
                {
                    dt1 = dtCert.Clone();
                    // The schema is taken only while the result is still empty, so later codes
                    // append into the columns of the first template found.
                    if (dtReturn.Rows.Count == 0)
                    {
                        dtReturn = dtCert.Clone();
                    }
                    // gen_type "0" copies the template unchanged. It sets no giftCertNo, and only
                    // genType marks the rows.
                    if (dtGenInfo.Rows[0]["gen_type"].ToString().Trim() == "0")
                    {
                        for (int j = 0; j < intCertNum; j++)
                        {
                            dt1.ImportRow(dtCert.Rows[0]);
                            dt1.Rows[dt1.Rows.Count - 1]["genType"] = "0";
                        }
                    }
                    else if (dtGenInfo.Rows[0]["gen_type"].ToString().Trim() == "1")//随机生成
                    {
                        // random_num is the total number of random digits. A value of zero leaves
                        // max empty, and the conversion below then fails.
                        int iRandomNums = Convert.ToInt32(dtGenInfo.Rows[0]["random_num"].ToString().Trim());
                        int iMixValue = 1;
                        int iMaxValue = 0;

                        int iMaxValue2 = 0;
                        String max = "";
                        String maxNext = "";
                        String forma = "";
                        String forma1 = "";
                        // Splits the digits into a low part of at most nine digits, which fits in
                        // an int, and a high part for the rest. For example, random_num 12 gives
                        // max "999999999" and forma "000000000", with maxNext "999" and forma1
                        // "000".
                        for (int m = 0; m < iRandomNums; m++)
                        {
                            if (forma.Length < 9)
                            {
                                max = max + "9";
                                forma = forma + "0";
                            }
                            else
                            {
                                maxNext = maxNext + "9";
                                forma1 = forma1 + "0";
                            }
                        }

                        // The high bound stays 0 when random_num is nine or less, and the high
                        // part is then not used.
                        iMaxValue = Convert.ToInt32(max);
                        if (maxNext != "") iMaxValue2 = Convert.ToInt32(maxNext);
                        // Draws numbers from a cryptographic generator rather than System.Random.
                        CertNoRandom rd = new CertNoRandom();


                        // Six date digits made of a two-digit year, a two-digit month and a
                        // two-digit day. They come first in every generated number.
                        String baseForma22 = (DateTime.Now.Year).ToString().Substring(2, 2) + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00");

                        // One number per requested certificate. The do-while loop draws again
                        // whenever the number already exists in listGenNos.
                        for (int m = 0; m < intCertNum; m++)
                        {
                            String genNo = "";
                            do
                            {
                                // 如果长度超过9
                                if (maxNext != "")
                                {
                                    // The high part is zero-padded to its width. The low part adds
                                    // the current millisecond times 2 to 8 to a random value, and
                                    // the result can gain an extra digit. For example, 999999998 +
                                    // 999*8 gives 10 digits, so Substring keeps the first nine.
                                    genNo = baseForma22 + rd.Next(iMixValue, iMaxValue2).ToString(forma1) + (rd.Next(iMixValue, iMaxValue) + DateTime.Now.Millisecond * rd.Next(2, 9)).ToString(forma).Substring(0, forma.Length);

                                }
                                else
                                {
                                    // For example, with random_num 6, rd.Next(1, 999999) plus up
                                    // to 7992 may reach 1007990, and the Substring trims it back
                                    // to six digits after the date.
                                    genNo = baseForma22 + (rd.Next(iMixValue, iMaxValue) + DateTime.Now.Millisecond * rd.Next(2, 9)).ToString(forma).Substring(0, forma.Length);
                                }
                            }
                            while (listGenNos.Contains(genNo));
                            // 得到不重复的Id
                            dt1.ImportRow(dtCert.Rows[0]);
                            // The template copy is marked as random and receives the generated
                            // number.
                            dt1.Rows[dt1.Rows.Count - 1]["genType"] = "1";
                            dt1.Rows[dt1.Rows.Count - 1]["giftCertNo"] = genNo;
                            // Recording the number here is what lets the do-while loop reject it
                            // if it is drawn again later in this request.
                            listGenNos.Add(genNo);
                        }
                    }
                    else if (dtGenInfo.Rows[0]["gen_type"].ToString().Trim() == "4")//门店随机生成
                    {
                        // gen_type "4" follows the same digit split and drawing as gen_type "1",
                        // but puts branchNo before the date digits.
                        int iRandomNums = Convert.ToInt32(dtGenInfo.Rows[0]["random_num"].ToString().Trim());
                        int iMixValue = 1;
                        int iMaxValue = 0;

                        int iMaxValue2 = 0;
                        String max = "";
                        String maxNext = "";
                        String forma = "";
                        String forma1 = "";
                        for (int m = 0; m < iRandomNums; m++)
                        {
                            if (forma.Length < 9)
                            {
                                max = max + "9";
                                forma = forma + "0";
                            }
                            else
                            {
                                maxNext = maxNext + "9";
                                forma1 = forma1 + "0";
                            }
                        }

                        iMaxValue = Convert.ToInt32(max);
                        if (maxNext != "") iMaxValue2 = Convert.ToInt32(maxNext);
                        CertNoRandom rd = new CertNoRandom();


                        String baseForma22 = (DateTime.Now.Year).ToString().Substring(2, 2) + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00");

                        for (int m = 0; m < intCertNum; m++)
                        {
                            String genNo = "";
                            do
                            {
                                // 如果长度超过9
                                if (maxNext != "")
                                {
                                    // For example, branch "01" gives "01" + date digits + random
                                    // digits. The total length therefore also depends on the
                                    // length of branchNo.
                                    genNo = branchNo + baseForma22 + rd.Next(iMixValue, iMaxValue2).ToString(forma1) + (rd.Next(iMixValue, iMaxValue) + DateTime.Now.Millisecond * rd.Next(2, 9)).ToString(forma).Substring(0, forma.Length);
                                }
                                else
                                {
                                    genNo = branchNo + baseForma22 + (rd.Next(iMixValue, iMaxValue) + DateTime.Now.Millisecond * rd.Next(2, 9)).ToString(forma).Substring(0, forma.Length);
                                }
                            }
                            while (listGenNos.Contains(genNo));
                            // 得到不重复的Id
                            dt1.ImportRow(dtCert.Rows[0]);
                            // Rows made with the branch prefix are marked "1" as well, the same as
                            // plain random numbers.
                            dt1.Rows[dt1.Rows.Count - 1]["genType"] = "1";
                            dt1.Rows[dt1.Rows.Count - 1]["giftCertNo"] = genNo;
                            listGenNos.Add(genNo);
                        }
                    }
                    else if (dtGenInfo.Rows[0]["gen_type"].ToString().Trim() == "3")//指定前缀或者门店生成
                    {
                        // prefix_type
                        String prefix = dtGenInfo.Rows[0]["prefix"].ToString().Trim();
                        // The suffix column is read by the name "suffiex" exactly as written here.
                        String suffiex = dtGenInfo.Rows[0]["suffiex"].ToString().Trim();
                        // 前缀类型
                        String prefixType = dtGenInfo.Rows[0]["prefix_type"].ToString().Trim();
                        // The width of start_no sets how many digits the serial part has. An empty
                        // value becomes "0", which means one digit.
                        String startNo = dtGenInfo.Rows[0]["start_no"].ToString().Trim();
                        if (string.IsNullOrEmpty(startNo))
                        {
                            startNo = "0";
                        }

                        // step is added between consecutive numbers. It must be an integer value,
                        // or the conversion throws.
                        int hasStep = Convert.ToInt32(dtGenInfo.Rows[0]["step"].ToString().Trim());
                        int startLen = startNo.Length;
                        // When prefix_type is "1" the branch number serves as the prefix;
                        // otherwise the configured prefix is used. The pattern is prefix, then
                        // "%", then suffix, and it is sent to the lookup of the highest existing
                        // number.
                        String maxNoCtx = prefixType == "1" ? branchNo : prefix;
                        maxNoCtx += "%" + suffiex;

                        // The full expected length is the prefix length plus the serial width plus
                        // the suffix length. prefixLen is one more than the prefix length.
                        int maxNoLen = (prefixType == "1" ? branchNo.Length : prefix.Length) + startLen + suffiex.Length;
                        int prefixLen = (prefixType == "1" ? branchNo.Length : prefix.Length) + 1;
                        // 取得当前起等同于范围的最大号码，如果没有则返回0
                        long maxNoIntNo = bll.GetMaxGiftCertNo(maxNoCtx, maxNoLen, prefixLen, startLen);

                        // 如果小于起始范围或者等于0 取则直接使用起始范围做为基础值
                        // 否则为当前最大值得超级上增加步进值做为起始值
                        Int64 baseIntNo = 0;
                        // Numbering continues one step past the highest existing number, but only
                        // when that number is positive and not below start_no. Otherwise it starts
                        // at start_no. For example, with start_no "0001" and step 1, an existing
                        // highest of 57 gives 58, and a result of 0 gives 1.
                        if (maxNoIntNo >= Convert.ToInt64(startNo) && maxNoIntNo > 0)
                        {
                            baseIntNo = maxNoIntNo + hasStep;
                        }
                        else
                        {
                            baseIntNo = Convert.ToInt64(startNo);
                        }
                        // A format made of one zero per start_no digit. It pads the serial part to
                        // that width, but a serial that needs more digits prints longer than the
                        // width.
                        string baseForma = "";
                        for (int k = 0; k < startLen; k++)
                        {
                            baseForma = baseForma + "0";
                        }

                        for (int j = 0; j < intCertNum; j++)
                        {
                            String orderNO = "";
                            // For example, prefix "A", suffix "X" and serial 58 with a four-digit
                            // width give "A0058X".
                            orderNO = (prefixType == "1" ? branchNo : prefix) + baseIntNo.ToString(baseForma) + suffiex;
                            dt1.ImportRow(dtCert.Rows[0]);
                            dt1.Rows[dt1.Rows.Count - 1]["genType"] = "3";
                            dt1.Rows[dt1.Rows.Count - 1]["giftCertNo"] = orderNO;
                            // Each later certificate in the batch gets the next serial, step after
                            // step. The existing numbers are queried only once, before this loop.
                            baseIntNo += hasStep;
                        }

                    }
                }

                // Appends this code's rows after the rows of earlier codes, so the output keeps
                // the order of the certCode list.
                for (int j = 0; j < dt1.Rows.Count; j++)
                {
                    dtReturn.ImportRow(dt1.Rows[j]);
                }


                // 增加多种类型，支持多逗号的分请求
                i++;
            }

            dtReturn.TableName = "GetPosCertficateDataTable";
            return DataTableConvertor.ToBinaryString(dtReturn);
        }
        #endregion
        #region  读取没有被用过的领用券号
        /// <summary>
        /// 读取没有被用过的领用券号
        /// </summary>
        /// <returns><see cref="string"/></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String IsExistGiftCertNo()
        {
            // The list of codes to check comes from the request body as one string.
            String certCodes = GetPostData<string>();
            DataTable dt1 = bll.IsExistGiftCertNo(certCodes);
            dt1.TableName = "IsExistGiftCertNo";
            return DataTableConvertor.ToBinaryString(dt1);
        }
        #endregion

        #region 保存领用券号
        /// <summary>
        /// 保存领用券号
        /// </summary>
        /// <returns><see cref="int"/></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public int SaveGiftCertNo()
        {
            // The body text is passed on to the business layer as it was received.
            string sqlCmd = GetPostData<string>();

            int ret = bll.SaveGiftCertNo(sqlCmd);
            return ret;
        }
        #endregion
        #region 清理领用券号
        /// <summary>
        /// 清理领用券号
        /// </summary>
        /// <returns><see cref="int"/></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public int DeleteGiftCertNo()
        {
            // Same body-to-business-layer pattern as SaveGiftCertNo, this time for the delete
            // call.
            string sqlCmd = GetPostData<string>();

            int ret = bll.DeleteGiftCertNo(sqlCmd);
            return ret;
        }
        #endregion
        #region 获取领用券信息
        /// <summary>
        /// 获取领用券信息
        /// </summary>
        /// <returns><see cref="string"/></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetGiftCertInfo()
        {
            string certNo = GetPostData<string>();
            DataTable dt = bll.GetGiftCertInfo(certNo);
            // A missing result is returned as an empty string instead of a serialized table. The
            // client has to handle both forms.
            if (dt == null)
            {
                return string.Empty;
            }
            dt.TableName = "GetGiftCertInfo";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region GetGiftCertInfoList 获取交易流水上的领用券记录
        /// <summary>
        /// 获取交易流水上的领用券记录
        /// </summary>
        /// <param name="flowNo">流水单号</param>
        /// <param name="cardId">会员编码</param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetGiftCertInfoList(string flowNo, string cardId)
        {
            // Looks up the certificate records for a sale flow, optionally narrowed by a member
            // card.
            DataTable dt = bll.GetGiftCertInfoList(flowNo, cardId);
            dt.TableName = "GetGiftCertInfoList";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region 获取会员领用券信息
        /// <summary>
        /// 获取领用券信息
        /// </summary>
        /// <returns><see cref="string"/></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetVipGiftCertInfoNew(string cardId, bool isPlus)
        {
            // isPlus is passed to the business query as it is. Its effect is decided there.
            DataTable dt = bll.GetVipGiftCertInfoNew(cardId, isPlus);
            dt.TableName = "GetVipGiftCertInfoNew";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region 获取会员领用券信息
        /// <summary>
        /// 根据券编号查询会员券信息
        /// </summary>
        /// <param name="giftNo"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public System.Data.DataTable GetVipGiftCertInfoNo(String giftNo)
        {
            // Unlike its neighbours, this endpoint returns the DataTable itself instead of the
            // binary string.
            DataTable dt = bll.GetVipGiftCertInfoNo(giftNo);
            dt.TableName = "GetVipGiftCertInfoNo";
            return dt;
        }
        #endregion

        #region 获取会员领用券信息
        /// <summary>
        /// 获取领用券信息
        /// </summary>
        /// <returns><see cref="string"/></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetVipGiftCertInfo(string cardId)
        {
            DataTable dt = bll.GetVipGiftCertInfo(cardId);
            dt.TableName = "GetVipGiftCertInfo";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion
        #region UpdateGiftCertSendFlow 更新礼品券赠送流水
        /// <summary>
        /// 更新礼品券赠送流水
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public void UpdateGiftCertSendFlow(string sendFlowNo)
        {
            // The certificate details come as JSON text in the body, and the send-flow number
            // comes from the parameter. Nothing is returned.
            string jsonStr = GetPostData<string>();

            bll.UpdateGiftCertSendFlow(jsonStr, sendFlowNo);
        }
        #endregion


        #region 更新领用券流水号
        /// <summary>
        /// 更新领用券流水号
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public void UpdateGiftCertFlowNo(string flowNo)
        {
            // Same shape as UpdateGiftCertSendFlow: JSON from the body, plus the sale flow number
            // to attach.
            string jsonStr = GetPostData<string>();

            bll.UpdateGiftCertFlowNo(jsonStr, flowNo);
        }
        #endregion

        #region 获取交易流水使用的领用券信息
        /// <summary>
        /// 获取交易流水使用的领用券信息
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetUseGiftCertInfoBySaleFlowNo(string saleFlowNo)
        {
            DataTable dt = bll.GetUseGiftCertInfoBySaleFlowNo(saleFlowNo);
            dt.TableName = "GetUseGiftCertInfoBySaleFlowNo";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region 赠送礼品券使用统计
        /// <summary>
        /// 赠送礼品券使用统计
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetGiftCertInfoBySaleFlowNo(string saleFlowNo)
        {
            DataTable dt = bll.GetGiftCertInfoBySaleFlowNo(saleFlowNo);
            dt.TableName = "GetGiftCertInfoBySaleFlowNo";

            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region 已使用赠送礼品券统计
        /// <summary>
        /// 已使用赠送礼品券统计
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetGiftCertConsumeAmtBySendFlowNo(string saleFlowNo)
        {
            DataTable dt = bll.GetGiftCertConsumeAmtBySendFlowNo(saleFlowNo);
            dt.TableName = "GetGiftCertConsumeAmtBySendFlowNo";

            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region 获取交易流水对应的赠送券列表
        /// <summary>
        /// 获取交易流水对应的赠送券列表
        /// </summary>
        /// <param name="saleFlowNo">交易流水</param>
        /// <returns>交易流水对应的赠送券列表</returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public String GetGiftCertInfoBySendSaleFlowNo(string saleFlowNo)
        {
            DataTable dt = bll.GetGiftCertInfoBySendSaleFlowNo(saleFlowNo);
            dt.TableName = "GetGiftCertInfoBySendSaleFlowNo";

            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region 更新领用券状态
        /// <summary>
        /// 更新领用券状态
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public int UpdateGiftCertStatus(string status)
        {
            // Returns the business layer's count as its result. The new status applies to the
            // certificates described in the JSON body.
            string jsonStr = GetPostData<string>();
            return bll.UpdateGiftCertStatus(jsonStr, status);
        }
        #endregion

        #region 判断礼品券分发的门店是否有本店
        /// <summary>
        /// 判断礼品券分发的门店是否有本店
        /// </summary>
        /// <param name="certCode"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public bool IsLimitSendBranch(string certCode, string branchNo)
        {
            // The result comes from the business layer unchanged.
            return bll.IsLimitSendBranch(certCode, branchNo);
        }
        #endregion

        #region 当前领用券已分发的领用券数量
        /// <summary>
        /// 当前领用券已分发的领用券数量
        /// </summary>
        /// <param name="certCode"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public int GetSendedGiftNum(string certCode)
        {
            // The certificate code alone selects the count of certificates already sent out.
            return bll.GetSendedGiftNum(certCode);
        }
        #endregion



        #region GetMemberUsedCertNums 获取会员券已使用次数
        /// <summary>
        /// 获取会员券已使用次数
        /// </summary>
        /// <param name="card_id">会员ID</param>
        /// <param name="cert_code">提货券编码</param>
        /// <returns>
        /// <see cref="int"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public int GetMemberUsedCertNumsOther(String card_id, String cert_code)
        {
            // Makes the same business call as GetMemberUsedCertNums. Only the parameter name
            // differs.
            return bll.GetMemberUsedCertNums(card_id, cert_code);
        }
        #endregion

        #region GetMemberGotCertNums 获取会员礼品券已领用次数
        /// <summary>
        /// 获取会员礼品券已领用次数
        /// </summary>
        /// <param name="card_id">会员ID</param>
        /// <param name="certCode">提货券编码</param>
        /// <returns>
        /// <see cref="int"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public int GetMemberGotCertNums(String card_id, String certCode)
        {
            // Differs from GetMemberGotCertNumsForAll only in which business method it calls.
            return bll.GetMemberGotCertNums(card_id, certCode);
        }
        #endregion

        #region POS机端领用券 增加赠送领用券方式
        /// <summary>
        /// POS机端根据商品档案上的设置自动增加领用券信息
        /// </summary>
        /// <returns>
        /// <see cref="ResponseDto{DataTable}"/>
        /// </returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public ResponseDto<DataTable> GiftCertL(string gift_no, string branch_no, string card_id, string gift_type)
        {
            // Checks in order that the certificate exists, that it belongs to this card, that it
            // may be used at this branch, and that the use limit is not reached. The first check
            // that fails ends the call with null. On success it returns the goods the certificate
            // allows.
            string mess = string.Empty;
            
            var results = new ResponseDto<DataTable>();
            //First：判断领用券是否存在
            t_rm_gift_certificate gift = bll.GetGiftInfo(gift_no, gift_type);
            if (gift == null)
            {
                mess = "领用券不存在或已过期。";
                return null;
            }
            // A certificate tied to a card may be used only with that card. The caller's card_id
            // is trimmed, and a null card_id counts as empty.
            if (!string.IsNullOrEmpty(gift.card_id.Trim()) && gift.card_id.Trim() != (card_id ?? string.Empty).Trim())
            {
                mess = "领用券只允许指定会员使用，请确认！";
                return null;
            }
            // 判断可用分店
            DataTable dtUsing = new DataTable();
            dtUsing = bll.GetCertUseBranch(gift.cert_code);
            // An empty or missing list of usable branches leaves the certificate usable at every
            // branch.
            if (dtUsing != null && dtUsing.Rows.Count > 0)
            {
                // Doubling any single quote keeps a branch number that contains "'" from breaking
                // the Select filter expression.
                DataRow[] dataRow = dtUsing.Select("branch_no='" + (branch_no ?? string.Empty).Replace("'", "''") + "'");
                if (dataRow.Length < 1)
                {
                    mess = "不允许在此分店使用。";
                    return null;
                }
            }
            // The use limit is checked only when a card is given and the member has used the
            // certificate before.
            if (!string.IsNullOrEmpty(card_id))
            {
                int num = bll.GetMemberUsedCertNums(card_id, gift.cert_code);
                if (num > 0)
                {
                    // A limit of zero or less turns the check off. With a limit of 2, a member who
                    // has used it twice is refused and a member who has used it once passes.
                    int usedCount = bll.GetCertLimitNum(gift.cert_code);
                    if (usedCount > 0)
                    {
                        if (num >= usedCount)
                        {
                            mess = "已超当日使用次数。";
                            return null;
                        }
                    }
                }
            }

            // 领用券可以用时返回可用商品service信息
            DataTable goods = bll.GetCertLimitItems(gift.cert_code, branch_no);
            // The message stays empty on this path, because every failing check returns before
            // reaching it.
            goods.TableName = "GetCertLimitItems";
            results.Result = goods;
            results.message = mess;

            return results;
        }
        #endregion

        #region 使用OwnQuota 
        /// <summary>
        /// 会员券金额支付
        /// </summary>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public bool LGQPay(string card_id, string card_no, decimal GWQAmt, string BranchNo, string flowNo, string cashierNO)
        {

            // Returns the business layer's success flag for paying with the member certificate
            // amount.
            return bll.LGQPay(card_id, card_no, GWQAmt, BranchNo, flowNo, cashierNO);
        }
        #endregion

        #region 从积分系统获取提货券信息 新增
        /// <summary>
        /// 从积分系统获取提货券信息
        /// </summary>
        /// <param name="card_id"></param>
        /// <returns><see cref="string"/></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetGiftNewOther(string card_id)
        {
            // The business result is serialized directly, with no TableName set first.
            return DataTableConvertor.ToBinaryString(bll.GetGiftNewOther(card_id));

        }
        #endregion
        #region 从积分 根据提货券编号 查询信息
        /// <summary>
        /// 从积分系统获取提货券信息
        /// </summary>
        /// <param name="giftNo"></param>
        /// <param name="giftType"></param>
        /// <returns><see cref="string"/></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetGiftInfoOther(string giftNo, string giftType)
        {
            // Serializes the certificate object found for the number and type with serizer, so the
            // client receives object text rather than a DataTable string.
            var result = serizer.Serialize(bll.GetGiftInfo(giftNo, giftType));
            return result;
        }
        #endregion

        /// <summary>
        /// Returns the statistics for the certificate numbers posted in the body, scoped to the
        /// given card.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public QueryResponseDto<GiftCertStatisticsInfo> GetGiftCertStatisticsByCertnoWithCardId(string cardId)
        {
            var result = new QueryResponseDto<GiftCertStatisticsInfo>();
            // The numbers come from the body as a JSON string array.
            var certNos = GetPostData<string[]>();
            result.Result = bll.GetGiftCertStatisticsByCertnoWithCardId(cardId, certNos);

            return result;
        }

        /// <summary>
        /// Saves the posted list of certificate records and passes the business layer's Result
        /// through unchanged.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public Result<int> SaveGiftInfo()
        {
            List<t_rm_gift_certificate> data = GetPostData<List<t_rm_gift_certificate>>();

            return bll.SaveGiftInfo(data);
        }

        #region 获取商品条码信息
        /// <summary>
        /// 获取商品条码信息
        /// </summary>
        /// <param name="itemNo">商品编码</param>
        /// <param name="itemBarCode">条码</param>
        /// <param name="branchNo">分店编码</param>
        /// <param name="blEmpty">是否为空</param>
        /// <returns>商品条码信息</returns>
        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public String GetItemBarCodeInfo(string itemNo, string itemBarCode, string branchNo, bool blEmpty)
        {
            // blEmpty is passed to the business query as it is. The filtering happens there.
            DataTable dt = bll.GetItemBarCodeInfo(itemNo, itemBarCode, branchNo, blEmpty);
            dt.TableName = "GetItemBarCodeInfo";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        #region 取得限时促销商品条码信息
        /// <summary>
        /// 取得限时促销商品条码信息
        /// </summary>
        /// <param name="itemNo">商品编码</param>
        /// <param name="itemBarCode">条码</param>
        /// <param name="branchNo">分店编码</param>
        /// <param name="blEmpty">是否为空</param>
        /// <returns>商品条码信息</returns>
        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public String GetItemBarCodeInfoValidDate(string itemNo, string itemBarCode, string branchNo, bool blEmpty)
        {
            // Same call shape as GetItemBarCodeInfo, but it targets limited-time promotion
            // barcodes.
            DataTable dt = bll.GetItemBarCodeInfoValidDate(itemNo, itemBarCode, branchNo, blEmpty);
            dt.TableName = "GetItemBarCodeInfoValidDate";
            return DataTableConvertor.ToBinaryString(dt);
        }
        #endregion

        /// <summary>
        /// 领用券号随机数生成器
        /// </summary>
        private sealed class CertNoRandom
        {
            /// <summary>
            /// A single generator instance serves every draw made by one CertNoRandom.
            /// </summary>
            private readonly RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

            /// <summary>
            /// Returns a value from minValue up to but excluding maxValue, the same convention
            /// System.Random uses. Equal bounds return minValue.
            /// </summary>
            public int Next(int minValue, int maxValue)
            {
                if (minValue > maxValue)
                {
                    throw new ArgumentOutOfRangeException("minValue");
                }
                if (minValue == maxValue)
                {
                    return minValue;
                }
                // The range is computed in long so that a wide span such as int.MinValue to
                // int.MaxValue cannot overflow.
                long range = (long)maxValue - minValue;
                byte[] buffer = new byte[8];
                rng.GetBytes(buffer);
                ulong value = BitConverter.ToUInt64(buffer, 0);
                // Eight random bytes are reduced modulo the range and added to minValue. For
                // example, Next(2, 9) yields 2 through 8.
                return (int)(minValue + (long)(value % (ulong)range));
            }
        }
    }
}
