/*
 * Issues and checks gift certificates and serves item and stock lookups for the POS client as web
 * methods on the partial PosService class. Nearly every method creates a fresh PosServiceBll,
 * forwards its arguments, names any DataTable it returns and rethrows or swallows failures.
 * GetPosCertficateDataTable does real work: for each certificate code it copies the certificate's
 * base row once per requested certificate and fills in numbers generated by the code's generation
 * type. The random types draw digits from NextCertRandom and avoid repeats only within one call,
 * using a list shared across all codes in that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Common;
using EVMETOR.ISHOP4.WEBSERVICE;
using Newtonsoft.Json;
using System.Text;
using EVMETOR.ISHOP4.MODEL.Prc;
using System.Data;
using JalviNo.CalteNo.PublicComponent;
using System.Data.OleDb;
using EVMETOR.Common;
using System.Linq.Expressions;
using System.Security.Cryptography;
using JalviNo.CalteNo.Entity;
using JalviNo.eShop.FrameWorkLib;

public partial class PosService : System.Web.Services.WebService
{
    /// <summary>
    /// One cryptographic generator shared by every call and thread of the class; NextCertRandom is
    /// its only reader here.
    /// </summary>
    private static readonly RandomNumberGenerator certRandom = RandomNumberGenerator.Create();

    /// <summary>
    /// Returns an integer in [minValue, maxValue), with maxValue excluded, drawn without modulo
    /// bias: 8 random bytes form a ulong, and draws at or above the largest multiple of the range
    /// are thrown away and redrawn.
    /// </summary>
    private static int NextCertRandom(int minValue, int maxValue)
    {
        // An empty or inverted range gives minValue rather than dividing by a zero range below, so
        // NextCertRandom(5, 5) is 5.
        if (minValue >= maxValue)
        {
            return minValue;
        }
        // The difference is taken in long so that extreme arguments such as int.MinValue and
        // int.MaxValue cannot overflow before the cast to ulong.
        ulong range = (ulong)((long)maxValue - minValue);
        // For a range of 8, ulong.MaxValue % 8 is 7, so limit is ulong.MaxValue - 7, an exact
        // multiple of 8; rejecting values at or above it leaves each residue equally likely.
        ulong limit = ulong.MaxValue - ulong.MaxValue % range;
        byte[] buffer = new byte[8];
        ulong value;
        do
        {
            certRandom.GetBytes(buffer);
            value = BitConverter.ToUInt64(buffer, 0);
        } while (value >= limit);
        // The remainder is below range, so adding it to minValue in long always lands inside
        // [minValue, maxValue) before narrowing back to int.
        return (int)(minValue + (long)(value % range));
    }

    /// <summary>
    /// certCode and certNum are parallel comma-separated lists, such as "A,B" with "2,3", giving
    /// two certificates of A and three of B. The result has one row per certificate, and every row
    /// is a copy of its code's base row tagged with genType.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetPosCertficateDataTable(string certCode, string certNum, string branchNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
             DataTable dt = new DataTable();
             // Collects every random number issued in this call, across all codes, so types 1 and
             // 4 can redraw on a repeat. It holds nothing from earlier calls or the database.
             List<string> giftNoList = new List<string>(); 
             // The loop runs once per code in certCode. certNum is split with the same index, so
             // it needs at least as many entries as certCode.
             for (int j = 0; j < certCode.Split(',').Length; j++)
             {
                 DataTable tempDt = new DataTable();
                 string singleCertCode = certCode.Split(',')[j];
                 // The count goes through decimal first, so "3.0" is accepted; Convert.ToInt32 of
                 // a decimal rounds half to even, so "2.5" gives 2. A count of zero or below adds
                 // no rows.
                 int singleCertNum = Convert.ToInt32(Convert.ToDecimal(certNum.Split(',')[j]));
                 
                 DataTable certDt = bll.GetPosCertficateDataTable(singleCertCode);//获取基本信息
                 DataTable certGenDt = bll.GetCertGenSetInfo(singleCertCode);//券号生成信息

                 // A code with no base row or no generation settings adds nothing and produces no
                 // error.
                 if (certDt.Rows.Count > 0 && certGenDt.Rows.Count > 0)
                 {
                     // Clone copies only columns, so tempDt starts empty with the base table's
                     // schema and collects this code's rows before they are appended to dt.
                     tempDt = certDt.Clone();

                     // dt takes its columns from the first code that reaches this point while dt
                     // is still empty; later codes import into that schema.
                     if (dt.Rows.Count == 0)
                     {
                         dt = certDt.Clone();
                     }
                     
                     // Type 0 copies the base row as it is for each certificate and sets no
                     // giftCertNo here.
                     if (certGenDt.Rows[0]["gen_type"].ToString().Trim() == "0")
                     {
                         for (int i = 0; i < singleCertNum; i++)
                         {
                             tempDt.ImportRow(certDt.Rows[0]);
                             tempDt.Rows[tempDt.Rows.Count - 1]["genType"] = "0";
                         }
                     }
                     else if (certGenDt.Rows[0]["gen_type"].ToString().Trim() == "1")//随机序列
                     {
                         // random_num is the number of random digits. The first nine go into maxsk
                         // and mins, and any beyond nine go into maxsk1 and mins1. For example, 12
                         // gives nine nines and nine zeros, then 999 and "000".
                         int randomNum = Convert.ToInt32(certGenDt.Rows[0]["random_num"].ToString().Trim());
                         int min = 1, max = 0, max1 = 0;
                         string maxsk = "", maxsk1 = "", mins = "", mins1 = "";
                         for (int i = 0; i < randomNum; i++)
                         {
                             if (mins.Length < 9)
                             {
                                 maxsk = maxsk + "9";
                                 mins = mins + "0";
                             }
                             else
                             {
                                 maxsk1 = maxsk1 + "9";
                                 mins1 = mins1 + "0";
                             }
                         }
                         // A random_num of 0 leaves maxsk empty, and Convert.ToInt32 throws
                         // FormatException on an empty string. More than nine extra digits in
                         // maxsk1 exceed int and throw OverflowException.
                         max = Convert.ToInt32(maxsk);
                         if (maxsk1 != "") { max1 = Convert.ToInt32(maxsk1);}
                        

                         // Six digits, two each for year, month and day, taken from the server
                         // clock at the time of the call.
                         string yearMonthDay = System.DateTime.Now.Year.ToString().Substring(2, 2) +
                         System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00");
                         for (int i = 0; i < singleCertNum; i++)
                         {
                             string pluno = "";
                             // The redraw repeats only while the number is already in giftNoList,
                             // so different codes in one call also never share a type 1 or type 4
                             // number.
                             do//如果有重复的券号则重新生成
                             {
                                 if (maxsk1 != "")
                                 {
                                     // For random_num 6, mins is "000000" and the low part is a
                                     // draw in 1..999998 plus milliseconds times a draw in 2..8. A
                                     // sum of 1007990 formats as "1007990", and Substring keeps
                                     // its first six characters, "100799". The width therefore
                                     // stays at random_num digits after the date.
                                     pluno = yearMonthDay +
                                        NextCertRandom(min, max1).ToString(mins1) +
                                        (NextCertRandom(min, max) + System.DateTime.Now.Millisecond * NextCertRandom(2, 9)).ToString(mins).Substring(0, mins.Length);
                                 }
                                 else
                                 {
                                     pluno = yearMonthDay +
                                                 (NextCertRandom(min, max) + System.DateTime.Now.Millisecond * NextCertRandom(2, 9)).ToString(mins).Substring(0, mins.Length);
                                 }
                             } while (giftNoList.Contains(pluno));

                             // The copied row gets its generated number in giftCertNo and genType
                             // 1, and the number is recorded for the repeat check.
                             tempDt.ImportRow(certDt.Rows[0]);
                             tempDt.Rows[tempDt.Rows.Count - 1]["genType"] = "1";
                             tempDt.Rows[tempDt.Rows.Count - 1]["giftCertNo"] = pluno;
                             
                             giftNoList.Add(pluno);
                         }
                     }
                     else if (certGenDt.Rows[0]["gen_type"].ToString().Trim() == "4")//随机全序列
                     {
                         // Type 4 builds its digits the same way as type 1, with the same limits
                         // on random_num, but puts branchNo before the date.
                         int randomNum = Convert.ToInt32(certGenDt.Rows[0]["random_num"].ToString().Trim());
                         int min = 1, max = 0, max1 = 0;
                         string maxsk = "", maxsk1 = "", mins = "", mins1 = "";
                         for (int i = 0; i < randomNum; i++)
                         {
                             if (mins.Length < 9)
                             {
                                 maxsk = maxsk + "9";
                                 mins = mins + "0";
                             }
                             else
                             {
                                 maxsk1 = maxsk1 + "9";
                                 mins1 = mins1 + "0";
                             }
                         }
                         max = Convert.ToInt32(maxsk);
                         if (maxsk1 != "") { max1 = Convert.ToInt32(maxsk1); }


                         string yearMonthDay = System.DateTime.Now.Year.ToString().Substring(2, 2) +
                         System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00");
                         for (int i = 0; i < singleCertNum; i++)
                         {
                             string pluno = "";
                             do//如果有重复的券号则重新生成
                             {
                                 if (maxsk1 != "")
                                 {
                                     pluno =branchNo+ yearMonthDay +
                                                NextCertRandom(min, max1).ToString(mins1) +
                                        (NextCertRandom(min, max) + System.DateTime.Now.Millisecond * NextCertRandom(2, 9)).ToString(mins).Substring(0, mins.Length);
                                 }
                                 else
                                 {
                                     pluno = branchNo + yearMonthDay +
                                                 (NextCertRandom(min, max) + System.DateTime.Now.Millisecond * NextCertRandom(2, 9)).ToString(mins).Substring(0, mins.Length);
                                 }
                             } while (giftNoList.Contains(pluno));

                             tempDt.ImportRow(certDt.Rows[0]);
                             tempDt.Rows[tempDt.Rows.Count - 1]["genType"] = "4";
                             tempDt.Rows[tempDt.Rows.Count - 1]["giftCertNo"] = pluno;

                             giftNoList.Add(pluno);
                         }
                     }
                     else if (certGenDt.Rows[0]["gen_type"].ToString().Trim()=="3")//连续序列
                     {
                        // Type 3 continues a numbered series: the number part is start_no wide and
                        // is stepped by step. It sits between a prefix and the suffix, and
                        // prefix_type "1" uses branchNo as the prefix instead of the configured
                        // one.
                        string prefix=certGenDt.Rows[0]["prefix"].ToString().Trim();
                        string suffiex=certGenDt.Rows[0]["suffiex"].ToString().Trim();
                        string prefix_type = certGenDt.Rows[0]["prefix_type"].ToString().Trim();
                        string start_no = certGenDt.Rows[0]["start_no"].ToString().Trim();
                        int step = Convert.ToInt32(certGenDt.Rows[0]["step"].ToString().Trim());

                        // With branchNo "0101", prefix_type "1", start_no "00001" and no suffix,
                        // cond is "0101%", the full length is 4+5+0=9, and the number part starts
                        // at character 5, counted from 1. These describe where the series' number
                        // sits for GetMaxGiftCertNo.
                        int len = start_no.Length;
                        string cond = (prefix_type=="1" ? branchNo  : prefix) + "%" + suffiex;
                        int cond_prefix_len = (prefix_type=="1" ? branchNo.Length : prefix.Length) + len + suffiex.Length;
                        int substr_start = (prefix_type == "1" ? branchNo.Length : prefix.Length) + 1;
                        long max_gift_no = bll.GetMaxGiftCertNo(cond, cond_prefix_len, substr_start, len);
                        long new_start_no = 0;//本次赠送的顺序券起始号码
                        // The series resumes after the largest number found only when it is at
                        // least start_no and positive. A found 37 with step 1 gives 38, and
                        // nothing found restarts at start_no.
                        if (max_gift_no >= Convert.ToInt64(start_no) && max_gift_no>0)
                        {
                            new_start_no = max_gift_no + step;
                        }
                        else 
                        { 
                            new_start_no=Convert.ToInt64(start_no);
                        }

                        // One zero per digit of start_no, so 38 formats as "00038". A number that
                        // outgrows the width is written in full, not cut.
                        string format_str = "";
                        for (int i = 0; i < len; i++)
                        {
                            format_str = format_str + "0";
                        }
                        for (int i = 0; i < singleCertNum; i++)
                        {
                            string newGiftCertNo="";
                            // Numbers here are consecutive, step apart, and are not added to
                            // giftNoList, so the repeat check does not cover type 3.
                            newGiftCertNo = (prefix_type=="1" ? branchNo  : prefix) + new_start_no.ToString(format_str) + suffiex;
                            tempDt.ImportRow(certDt.Rows[0]);
                            tempDt.Rows[tempDt.Rows.Count - 1]["genType"] = "3";
                            tempDt.Rows[tempDt.Rows.Count - 1]["giftCertNo"] = newGiftCertNo;
                            new_start_no = new_start_no + step;
                        }
                     }
                     // An unknown gen_type leaves tempDt empty, so that code adds no rows.
                     for (int i = 0; i < tempDt.Rows.Count; i++)
                     {
                         dt.ImportRow(tempDt.Rows[i]);
                     }
                 }
             }
             // ASMX can serialize a returned DataTable only when it has a name, which is why each
             // method that returns a table here sets TableName.
             dt.TableName = "GetPosCertficateDataTable";
             return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    /// <summary>
    /// Passes the numbers through unchanged to the business layer and returns its table, so the POS
    /// can check freshly generated numbers against stored ones.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable IsExistGiftCertNo(string giftCertNos)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.IsExistGiftCertNo(giftCertNos);
            dt.TableName = "IsExistGiftCertNo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    /// <summary>
    /// Any exception becomes a return of 0, so the caller cannot tell a failure from a save that
    /// affected nothing.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int SaveGiftCertNo(string strSave)
    {
        PosServiceBll Pbll = new PosServiceBll();
        try
        {
            int num = Pbll.SaveGiftCertNo(strSave);
            return num;
        }
        catch(Exception ex)
        {
            return 0;
        }
        finally
        {
            Pbll = null;
        }
    }
    /// <summary>
    /// Like SaveGiftCertNo, any failure is reported as 0 instead of an exception.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int DeleteGiftCertNo(string strGiftCert)
    {
        PosServiceBll Pbll = new PosServiceBll();
        try
        {
            int num = Pbll.DeleteGiftCertNo(strGiftCert);
            return num;
        }
        catch(Exception ex)
        {
            return 0;
        }
        finally
        {
            Pbll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetGiftCertInfo(string strGiftCertNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetGiftCertInfo(strGiftCertNo);
            dt.TableName = "GetGiftCertInfo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetGiftCertInfoList(string flowNo, string cardId)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetGiftCertInfoList(flowNo, cardId);
            dt.TableName = "GetGiftCertInfoList";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipGiftCertInfoNew(string cardId, bool isPlus)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetVipGiftCertInfoNew(cardId, isPlus);
            dt.TableName = "GetVipGiftCertInfoNew";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipGiftCertInfoNo(string giftNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetVipGiftCertInfoNo(giftNo);
            dt.TableName = "GetVipGiftCertInfoNo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    /// <summary>
    /// Same lookup as the other member certificate queries, with null passed as the business
    /// layer's second argument.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetVipGiftCertInfo(string cardId)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetVipGiftCertInfo(cardId, null);
            dt.TableName = "GetVipGiftCertInfo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public void UpdateGiftCertSendFlow(string strGiftCertNo, string sendFlowNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            bll.UpdateGiftCertSendFlow(strGiftCertNo, sendFlowNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public void UpdateGiftCertFlowNo(string strGiftCertNo, string flowNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            bll.UpdateGiftCertFlowNo(strGiftCertNo, flowNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetUseGiftCertInfoBySaleFlowNo(string saleFlowNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetUseGiftCertInfoBySaleFlowNo(saleFlowNo);
            dt.TableName = "GetUseGiftCertInfoBySaleFlowNo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetGiftCertInfoBySaleFlowNo(string saleFlowNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetGiftCertInfoBySaleFlowNo(saleFlowNo);
            dt.TableName = "GetGiftCertInfoBySaleFlowNo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetGiftCertInfoBySendSaleFlowNo(string saleFlowNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetGiftCertInfoBySendSaleFlowNo(saleFlowNo);
            dt.TableName = "GetGiftCertInfoBySendSaleFlowNo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    /// <summary>
    /// Returns the business layer's count unchanged; exceptions propagate to the client.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int UpdateGiftCertStatus(string strGiftCerts, string status)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.UpdateGiftCertStatus(strGiftCerts, status);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public bool IsLimitSendBranch(string certCode,string branchNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return  bll.IsLimitSendBranch(certCode,branchNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int GetSendedGiftNum(string certCode)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetSendedGiftNum(certCode);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int GetMemberUsedCertNumsOther(string card_id, string cert_code)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetMemberUsedCertNums(card_id, cert_code);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int GetMemberGotCertNums(string card_id, string certCode)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetMemberGotCertNums(card_id, certCode);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    /// <summary>
    /// Checks whether a claim certificate may be used here and, if so, returns the items it may
    /// apply to. On each refusal Msg is set and null is returned. The checks run in order:
    /// existence, owner, branch, then daily use count.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GiftCertL(string gift_no, string branch_no, string card_id, string gift_type,ref string Msg)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = new DataTable();
            EVMETOR.ISHOP4.WEBSERVICE.t_rm_gift_certificate rm = bll.GetGiftInfo(gift_no,gift_type);
            // A null model from GetGiftInfo covers both unknown and expired certificates.
            if (rm == null) 
            { 
                Msg = "领用券不存在或已过期。";
                return null;
            }
            // A blank card_id on the certificate means anyone may use it. Otherwise the caller's
            // card must match after trimming, and a null caller card counts as empty.
            if (!string.IsNullOrEmpty(rm.card_id.Trim()) && rm.card_id.Trim() != (card_id ?? string.Empty).Trim())
            {
                Msg = "领用券只允许指定会员使用，请确认！";
                return null; 
            }
            DataTable dtUseBranch = bll.GetCertUseBranch(rm.cert_code);
            // A certificate with no branch list may be used at any branch; with a list, branch_no
            // must appear in it.
            if (dtUseBranch != null && dtUseBranch.Rows.Count > 0)
            {
                // Single quotes are doubled so a branch number with a quote stays a literal inside
                // the DataTable.Select filter.
                DataRow[] dr = dtUseBranch.Select("branch_no='" + (branch_no ?? "").Replace("'", "''") + "'");
                if (dr.Length < 1) 
                {
                    Msg = "不允许在此分店使用。";
                    return null;
                }
            }
            //计算每人次数，
            int num = 0;
            // Without a card, the use limit is not checked at all.
            if (!string.IsNullOrEmpty(card_id))
            {
                num = bll.GetMemberUsedCertNums(card_id, rm.cert_code);
                if (num > 0) 
                {   
                    //每单每天限使用的数量。
                    int limitnum = bll.GetCertLimitNum(rm.cert_code);
                    // A limit of 0 or less means unlimited. With a limit of 2, a member who has
                    // used the certificate twice is refused.
                    if(limitnum>0 && num>=limitnum)
                    {
                       Msg = "已超当日使用次数。";
                       return null;
                    }
                }
            }
            // Reached only when every check passes; the table lists the items this certificate may
            // be applied to at branch_no.
            dt = bll.GetCertLimitItems(rm.cert_code, branch_no);
            dt.TableName = "GetCertLimitItems";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    /// <summary>
    /// Passes the payment straight to the business layer and returns its result unchanged.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public bool LGQPay(string card_id, string card_no, decimal GWQAmt,string BranchNo,string flowNo,string cashierNO)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return  bll.LGQPay(card_id, card_no, GWQAmt,BranchNo,flowNo,cashierNO);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetGiftNewOther(string card_id)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetGiftNewOther(card_id);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    /// <summary>
    /// Returns the same model that GiftCertL checks, but without its owner, branch or use-count
    /// checks.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public EVMETOR.ISHOP4.WEBSERVICE.t_rm_gift_certificate GetGiftInfoOther(string giftNo,string giftType)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetGiftInfo(giftNo,giftType);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    /// <summary>
    /// 根据会员卡和券编号，返回此会员已使用和剩余的数量。
    /// </summary>
    /// <param name="cardId">会员卡人</param>
    /// <param name="certNos">礼券编号数组</param>
    /// <returns>返回JSON格式的数据List《GiftCertStatisticsInfo》</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public string GetGiftCertStatisticsByCertnoWithCardId(string cardId, string[] certNos)
    {
        // The delegate gets the business object as p, and its result is serialized to JSON text
        // inside the delegate passed to ExecuteMethod.
        return ExecuteMethod(
            p =>
            {
                var result = p.GetGiftCertStatisticsByCertnoWithCardId(cardId, certNos);
                return JsonConvert.SerializeObject(result);
            });
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetItemBarCodeInfo(string itemNo, string itemBarCode, string branchNo, bool blEmpty)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetItemBarCodeInfo(itemNo, itemBarCode, branchNo, blEmpty);
            dt.TableName = "GetItemBarCodeInfo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetItemBarCodeInfoValidDate(string itemNo, string itemBarCode, string branchNo, bool blEmpty)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetItemBarCodeInfoValidDate(itemNo, itemBarCode, branchNo, blEmpty);
            dt.TableName = "GetItemBarCodeInfoValidDate";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }

    /// <summary>
    /// Records a sale of weighed goods from the receipt table plus the bundle model, and returns
    /// the business layer's result as JSON. On any exception it logs and returns an empty string.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public string InserGoodsFlowForWeight(DataTable dtVipGood, DataTable dtMainItems, string branchNo, string card_id,
        string operId, decimal adAcc, string memo, ref string errorMsg)
    {
        PosServiceBll bll = new PosServiceBll();//零售主表

        Dictionary<string, string> dict = new Dictionary<string, string>();
        try
        {
            // The card id arrives DES-encrypted with the PosDesKey app setting, and the decrypted
            // text is itself a JSON string literal that is deserialized to get the plain id.
            card_id = JsonConvert.DeserializeObject<string>(PubClass.DESDecrypt(card_id, System.Configuration.ConfigurationManager.AppSettings["PosDesKey"]));

            if (dtMainItems != null && dtMainItems.Rows.Count > 0)
            {
                // Each bundle row adds two entries: item_no mapped to comb_item_no, and
                // "item_no#comb_item_no" mapped to item_qty. Row A, B, 3 gives "A"→"B" and
                // "A#B"→"3". A repeated item_no makes Dictionary.Add throw ArgumentException,
                // which ends in the logged empty result.
                foreach (DataRow dr in dtMainItems.Rows)
                {
                    dict.Add(SIString.TryStr(dr["item_no"]), SIString.TryStr(dr["comb_item_no"]));
                    dict.Add(SIString.TryStr(dr["item_no"]) + '#' + SIString.TryStr(dr["comb_item_no"]), SIString.TryStr(dr["item_qty"], "1"));
                }
            }

            // The TradeVersions system value, with "0" as the fallback, is passed to the business
            // layer as the trade mode.
            var tradeVersions = PubClass.GetSystemValue("TradeVersions", "0");//交易模式配置

            var result = bll.InserGoodsFlowForWeight(tradeVersions, dtVipGood, dict, branchNo, card_id, operId, adAcc, memo, ref errorMsg);
            var jd = JsonConvert.SerializeObject(result);
            return jd;
        }
        catch (Exception ex)
        {
            // The log entry holds the time, the failing method and the message. errorMsg keeps
            // whatever the business layer set before the failure.
            string errMsg = string.Format("时间：{0:yyyy-MM-dd HH:mm:ss}\r\n 目标函数：{1}\r\n 错误信息：{2}", DateTime.Now, ex.TargetSite, ex.Message);
            SaveErrorLog(errMsg);
            return string.Empty;
        }
        finally
        {
            bll = null;
            dict = null;
        }
    }

    /// <param name="dtVipGood">零售小票</param>
    /// <param name="dtMainItems">本次计量模型,根据单品行产生对应的组合商品必捆绑的商品行</param>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public string InserGoodsFlowForWeightWithMoney(DataTable dtVipGood, DataTable dtMainItems, string branchNo, string card_id,
        string operId, decimal adAcc, string payType, string payFlowno, decimal cashAmt, string saleId, string memo, string checkdata, ref string errorMsg)
    {
        // Same flow as InserGoodsFlowForWeight with payment details added, but card_id is used as
        // received, without DES decryption.
        PosServiceBll bll = new PosServiceBll();//零售主表

        Dictionary<string, string> dict = new Dictionary<string, string>();
        try
        {
            if (dtMainItems != null && dtMainItems.Rows.Count > 0)
            {
                foreach (DataRow dr in dtMainItems.Rows)
                {
                    dict.Add(SIString.TryStr(dr["item_no"]), SIString.TryStr(dr["comb_item_no"]));
                    dict.Add(SIString.TryStr(dr["item_no"]) + '#' + SIString.TryStr(dr["comb_item_no"]), SIString.TryStr(dr["item_qty"], "1"));
                }
            }

            var tradeVersions = PubClass.GetSystemValue("TradeVersions", "0");//交易模式配置

            var result = bll.InserGoodsFlowForWeightWithMoney(tradeVersions, dtVipGood, dict, branchNo, card_id,
            operId, adAcc, payType, payFlowno, cashAmt, saleId, memo, checkdata, ref errorMsg);

            var jd = JsonConvert.SerializeObject(result);
            return jd;
        }
        catch (Exception ex)
        {
            string errMsg = string.Format("时间：{0:yyyy-MM-dd HH:mm:ss}\r\n 目标函数：{1}\r\n 错误信息：{2}", DateTime.Now, ex.TargetSite, ex.Message);
            SaveErrorLog(errMsg);
            return string.Empty;
        }
        finally
        {
            bll = null;
            dict = null;
        }
    }
    /// <summary>
    /// Same pattern as GetItemBarCodeInfo, but uses the business layer's weighed-goods lookup.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetItemBarCodeInfoForWeight(string itemNo, string itemBarCode, string branchNo, bool blEmpty)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetItemBarCodeInfoForWeight(itemNo, itemBarCode, branchNo, blEmpty);
            dt.TableName = "GetItemBarCodeInfoForWeight";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }

    /// <summary>
    /// 根据生产日期获取商品信息
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetItemBarCodeInfoForWeightOfProductDate(string itemNo, DateTime ProductDate, string branchNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetItemBarCodeInfoForWeightOfproduceDate(itemNo, ProductDate, branchNo);
            dt.TableName = "GetItemBarCodeInfoForWeightOfProductDate";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }

    /// <summary>
    /// 根据失效日期获取商品信息
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetItemBarCodeInfoForWeightOfVildeDate(string itemNo, DateTime VildeDate, string branchNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            DataTable dt = bll.GetItemBarCodeInfoForWeightOfvalidDate(itemNo, VildeDate, branchNo);
            dt.TableName = "GetItemBarCodeInfoForWeightOfVildeDate";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    #region 自动替换单品行

    /// <summary>
    /// Uses PCPriceFlowMasterBll instead of PosServiceBll and returns the table under the name
    /// GetAutoConvertMainItemsDT.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public DataTable GetAutoConvertMainItems(string[] itemNos)
    {
        PCPriceFlowMasterBll bll = new PCPriceFlowMasterBll();
        try
        {
            DataTable dt = bll.GetAutoConvertMainItemsDT(itemNos);
            dt.TableName = "GetAutoConvertMainItemsDT";

            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    #endregion
    /// <summary>
    /// 获取商品库存信息 (匹配VC接口) 
    /// </summary>
    /// <param name="branchNo">分店号</param>
    /// <param name="itemNo">商品编号</param> 
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public decimal GetItemStockQtyForWeight(string branchNo, string itemNo)
    {
        // Returns the quantity as decimal so that weighed stock can carry fractions.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetItemStockQtyForWeight(branchNo, itemNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    /// <summary>
    /// 获取商品条码库存信息 (匹配VC接口) 
    /// </summary>
    /// <param name="branchNo">分店号</param>
    /// <param name="itemNo">商品编号</param>
    /// <param name="barcode">条码</param>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public decimal GetItemBarcodeStockQtyForWeight(string branchNo, string itemNo, string barcode)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.GetItemBarcodeStockQtyForWeight(branchNo, itemNo, barcode);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
    /// <summary>
    /// 捆绑商品替换 (匹配VC接口) 
    /// 如【20042503001阿胶固元膏(40g(60盒)】捆绑替换10038501001【阿胶固元膏(60gx10袋)】 
    /// 20042503001 上层捆绑商品编号替换下层的捆绑商品编号
    /// </summary>
    /// <param name="itemNo">已设置的捆绑商品编号</param>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.ITEM)]
    public string ItemConvert(string itemNo)
    {
        // Returns whatever item number the business layer maps the given bundle item to.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.ItemConvert(itemNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            bll = null;
        }
    }
}
