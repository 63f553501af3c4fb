/*
 * Exposes ASMX web methods to a POS client for stock sheets, VIP point exchange, promotion items
 * and online, takeaway and gift orders. Each method creates its own PosServiceBll and passes its
 * arguments through, so calls share no state in this class. The sheet and VIP methods catch
 * exceptions, log the message through SaveErrorLog and return null, 0, false or an empty string.
 * The order, item and gift-order methods rethrow, or hand a lambda to ExecuteMethod. DealSOrder
 * alone adds logic: after the order is processed it builds a JSON status message, AES-encrypts and
 * wraps it for shop ids starting with "5", posts it with HttpPost and returns the reply's success
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Data;
using EVMETOR.ISHOP4.WEBSERVICE;
using System.Text;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using JalviNo.CalteNo.Application;


/// <summary>
/// PosService 的摘要说明
/// </summary>
public partial class PosService : System.Web.Services.WebService
{
    /// <summary>
    /// The table from the business layer is renamed "SheetMaster" because ASMX cannot serialize a
    /// DataTable without a table name. If the layer throws, or hands back a table whose rename
    /// fails, the message is logged and null is returned.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel=MyTrace.TraceLevel.Sheet)]
    public DataTable GetSheetList(string TransNO, string BranchNO, string SheetNO, int Status, DateTime StartDate, DateTime EndDate)
    {
        PosServiceBll ps = new PosServiceBll();

        DataTable dt = null;
        try
        {
            dt = ps.GetSheetList(TransNO, BranchNO, SheetNO, Status, StartDate, EndDate);
            
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    //按单号获取调拨单信息
    [Trace(TraceLevel = MyTrace.TraceLevel.Sheet)]
    [WebMethod]
    public t_im_sheet_master GetAPSheet(string SheetNO,ref DataTable DetailList)
    {
        // The master row is read first, then the detail table is written into the ref parameter
        // and named "SheetDetail". On any exception the return is null, and DetailList keeps
        // whatever it held when the exception occurred.
        PosServiceBll ps = new PosServiceBll();
        try
        {           
            t_im_sheet_master sheetModel = ps.GetAPSheetMaster(SheetNO);
            DetailList=ps.GetAPSheetDetail(SheetNO);
            DetailList.TableName = "SheetDetail";
            return sheetModel;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// Same pattern as GetAPSheet, but for DY sheets: it returns a t_pm_sheet_master and fills
    /// DetailList with a table named "SheetDetail".
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.Sheet)]
    public t_pm_sheet_master GetDYSheet(string SheetNO,ref DataTable DetailList)
    {
        PosServiceBll ps = new PosServiceBll();
        try
        {
            t_pm_sheet_master sheetModel = ps.GetDYSheetMaster(SheetNO);
            DetailList = ps.GetDYSheetDetail(SheetNO);
            DetailList.TableName = "SheetDetail";
            return sheetModel;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// Returns the integer from the business layer unchanged. A logged exception also yields 0, so
    /// a caller sees the same value for both outcomes.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.Sheet)]
    public int UpDYSheet(t_pm_sheet_master mod)
    {

        PosServiceBll ps = new PosServiceBll();
        try
        {
            return ps.UpDYSheet(mod);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return 0;
    }

    /// <summary>
    /// Mirrors UpDYSheet for AP sheets (t_im_sheet_master). It returns 0 after logging any
    /// exception.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.Sheet)]
    public int UpAPSheet(t_im_sheet_master mod)
    {
        PosServiceBll ps = new PosServiceBll();
        try
        {
            return ps.UpAPSheet(mod);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return 0;
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.Sheet)]
    public int ApproveSheet(string TransNO, string SheetNO,string OperID)
    {
        int i = 0;
        PosServiceBll ps = new PosServiceBll();
        try
        {
            // Only the exact, case-sensitive codes "DY" and "AP" reach the business layer. For
            // example "dy" or an empty string falls to default and returns 0 without approving
            // anything.
            switch (TransNO)
            {
                case "DY":
                    i = ps.ApproveDYSheet(SheetNO, OperID);
                    break;
                case "AP":
                    i = ps.ApproveAPSheet(SheetNO, OperID);
                    break;
                default:
                    i = 0;
                    break;
            }
            return i;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return 0;
        
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.Sheet)]
    public int DelSheet(string TransNO, string SheetNO)
    {
        int i = 0;
        PosServiceBll ps = new PosServiceBll();
        try
        {
            // Uses the same dispatch as ApproveSheet. Any TransNO other than "DY" or "AP" deletes
            // nothing and returns 0.
            switch (TransNO)
            {
                case "DY":
                    i = ps.DelDYSheet(SheetNO);
                    break;
                case "AP":
                    i = ps.DelAPSheet(SheetNO);
                    break;
                default:
                    i = 0;
                    break;
            }
            return i;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return 0;

    }

    /// <summary>
    /// Returns the string that InDYSheet produces. On a logged exception it returns null instead.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.Sheet)]
    public string AddDYSheet(t_pm_sheet_master sheetModel)
    {
        PosServiceBll ps = new PosServiceBll();

        try
        {
            return ps.InDYSheet(sheetModel);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// Returns the string that InAPSheet produces. On a logged exception it returns null.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.Sheet)]
    public string AddAPSheet(t_im_sheet_master sheetModel)
    {
        PosServiceBll ps = new PosServiceBll();

        try
        {
            return ps.InAPSheet(sheetModel);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return null;
    }
    
    /// <summary>
    /// Only the exception message goes to the logger, without the exception type or stack trace.
    /// </summary>
    private void SaveErrorLog(string Msg)
    {
        JalviNo.CalteNo.Common.Logger.Error(Msg);
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.Other)]
    public string  GetDYPrintInfo(string sheetNo)
    {
        
        // Unlike the other sheet methods, this one discards any exception without logging it and
        // returns null.
        try
        {
            PosServiceBll ps = new PosServiceBll();
            return ps.GetDYPrintInfo(sheetNo);

        }
        catch
        {
            return null;
        }
    }


    #region VIP 添加积分信息
    /// <summary>
    /// 添加积分信息
    /// </summary>
    /// <param name="mod"></param>
    /// <param name="detailList"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.VIP)]
    public string InFillTendInfo(t_rm_tend_vip_conver_master mod, List<t_rm_tend_vip_conver_detail> detailList)
    {
        PosServiceBll ps = new PosServiceBll();
        try
        {
            // A new sheet number with prefix "CF" is allocated for the branch before anything is
            // saved. It is stamped on the master and on every detail row.
            string str_sheetNo = EVMETOR.ISHOP4.BLL.CommonBLL.GetSheetNo("CF", mod.branch_no);
            mod.sheet_no = str_sheetNo;

            // sheet_amt grows from whatever value the caller sent, not from zero. For example, a
            // master arriving with 10 and details with num1 30 and 20 is saved with 60.
            foreach (t_rm_tend_vip_conver_detail detailItem in detailList)
            {
                detailItem.sheet_no = str_sheetNo;
                // The price is a weighted average of new and old amounts over new and old
                // quantities, guarded against division by zero. For example, num1 100, old_amt 50,
                // real_qty 2 and old_qty 1 give 150 / 3 = 50. When the quantities sum to 0,
                // sale_price keeps its incoming value.
                if ((detailItem.real_qty + detailItem.old_qty) != 0)
                {
                    detailItem.sale_price = (detailItem.num1 + detailItem.old_amt) / (detailItem.real_qty + detailItem.old_qty);
                }

                // 添加明细行到单据合计中
                mod.sheet_amt += detailItem.num1;
            }

            // If the save succeeds, the sheet is approved at once with the master's oper_id. The
            // sheet number is then returned whatever AppTendSheet reports. If approval throws, the
            // exception is logged and an empty string comes back even though the save went
            // through.
            if (ps.InFillTendInfo(mod, detailList))
            {
                // 审核单据
                ps.AppTendSheet(mod.sheet_no, mod.oper_id);
                return mod.sheet_no;
            }
            // An empty string tells the caller the save reported failure.
            return string.Empty;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
            return string.Empty;
        }
    }
    #endregion

    #region VIP添加/修改兑换信息
    /// <summary>
    /// 添加/修改兑换信息
    /// </summary>
    /// <param name="mod"></param>
    /// <param name="detailList"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.VIP)]
    public bool UpFillTendInfo(t_rm_tend_vip_conver_master mod, List<t_rm_tend_vip_conver_detail> detailList)
    {
        // Passes the master and details through unchanged. Unlike InFillTendInfo, no sheet number,
        // price or total is computed here.
        PosServiceBll ps = new PosServiceBll();

        try
        {
            return ps.UpFillTendInfo(mod, detailList);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return false;
    }
    #endregion

    #region VIP 兑换信息审核
    /// <summary>
    /// 兑换信息审核
    /// </summary>
    /// <param name="SheetNO"></param>
    /// <param name="confirm_man"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.Sheet)]
    public bool AppTendSheet(string SheetNO, string confirm_man)
    {
        // Returns the business layer's result. Any exception is logged and turned into false.
        PosServiceBll ps = new PosServiceBll();

        try
        {
            return ps.AppTendSheet(SheetNO, confirm_man);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }

        return false;
    }
    #endregion


    #region VIP 兑换信息列表/查询
    /// <summary>
    /// 兑换信息列表
    /// </summary>
    /// <param name="card_id"></param>
    /// <param name="card_no"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.VIP)]
    public DataTable GetTendVipInfoList(string card_id, string card_no)
    {
        // There is no try/catch here, so exceptions reach the SOAP caller. The table is named
        // because ASMX needs a name to serialize it.
        PosServiceBll ps = new PosServiceBll();

        var dt = ps.GetTendVipInfoList(card_id, card_no);
        dt.TableName = "GetTendVipInfoList";
        return dt;
    }
    /// <summary>
    /// 兑换信息查询
    /// </summary>
    /// <param name="card_id"></param>
    /// <param name="condition"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.VIP)]
    public DataTable GetTendVipInfoListOfSearch(string card_id, string condition)
    {
        PosServiceBll ps = new PosServiceBll();

        // The search result uses the same table name as GetTendVipInfoList. The condition string
        // is passed to the business layer as given.
        var dt = ps.GetTendVipInfoListOfSearch(card_id, condition);
        dt.TableName = "GetTendVipInfoList";
        return dt;
    }
    #endregion

    #region 促销商品查看
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.ITEM)]
    public DataTable GetCXItem(string branchNo, int days, int topN)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // branchNo, days and topN go to the business layer unchanged. Errors propagate to the
            // caller.
            return posBll.GetCXItem(branchNo, days,topN);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            // Clearing the local in finally does not affect the value already returned.
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.ITEM)]
    public System.Data.DataTable UpdateCXItem()
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Despite the method name, this only reads GetGoodSaleItems and returns that table;
            // nothing is updated here.
            return posBll.GetGoodSaleItems();
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }
    #endregion

    #region POS订货预约
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public DataTable GetPosWOrder(string sheet_no,string branchNo)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Looks up booked orders by sheet number and branch. Any error propagates to the
            // caller.
            return posBll.GetPosWOrder(sheet_no, branchNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    #endregion

    #region 线上订单处理

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public System.Data.DataSet GetSOrderByWhere(string branchNo, string strwhere, bool isLoadAll)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Returns a DataSet, so no table name is set here. strwhere and isLoadAll are
            // forwarded as they are.
            return posBll.GetSOrderByWhere(branchNo, strwhere, isLoadAll);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public bool DealSOrder(string orderNo, string operId, bool isDemo)
    {
        PosServiceBll posBll = new PosServiceBll();

        try
        {
            DataTable dt = new DataTable();
            // DealSOrder replaces dt through its out parameter, so the empty table created above
            // is never used. If it reports false, the method returns false without posting
            // anything.
            var result = posBll.DealSOrder(orderNo, operId,out dt);

            if (result)
            {

                // 发送促销接口
                var appUrl = string.Empty;
                // 是否是扫码购
                var zmgRsult = "";
                // The first row supplies shopid, openid and tot_amt. An empty table makes Rows[0]
                // throw, and that exception propagates. Shop ids starting with "5" take the
                // encrypted path.
                var isZmg = dt.Rows[0]["shopid"].ToString().StartsWith("5");
                // 测试域名
                var zmgDomain = "";
                // 扫码购 需要加密的参数
                var zmgParam = "";
                // 扫码购普通参数
                var zmgParam2 = "";
                // This JSON is the plain status message. oper is always the number 0, and amt is
                // sent as a quoted string.
                zmgParam2 = "{";
                zmgParam2 += "\"shopid\":\"" + dt.Rows[0]["shopid"] + "\"";
                zmgParam2 += ",\"orderno\":\"" + orderNo + "\"";
                zmgParam2 += ",\"openid\":\"" + dt.Rows[0]["openid"] +"\"";
                zmgParam2 += ",\"oper\":" + 0;
                // The amount is sent in hundredths. For example, 12.34 becomes "1234", and 12.345
                // becomes 1234.5, which Convert.ToInt32 rounds to even as 1234.
                zmgParam2 += ",\"amt\":\"" + Convert.ToInt32(Convert.ToDecimal(dt.Rows[0]["tot_amt"]) * 100) + "\"";
                zmgParam2 += "}";


                // isDemo chooses between the two fixed endpoints; it does not change the payload.
                if (isZmg)
                {
                    // 不是示例则为正式域名
                    if (isDemo)
                    {
                        zmgDomain = "https://zizhu.shopcloud.example/promotion/scan-code-mall/offline/order/updateStatusNet";
                    }
                    else
                    {
                        zmgDomain = "https://shopapi.shopcloud.example/promotion/scan-code-mall/offline/order/updateStatusNet";
                    }

                    // 加密
                    zmgParam = EncodeAES(zmgParam2, posBll.GetSystemValue("wxsf_privateSecretKey",""), posBll.GetSystemValue("wxsf_privateSecretOffset",""));

                    // 获取毫秒数 方法一
                    DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
                    // Subtracting the local-time Unix epoch from local now gives milliseconds
                    // since the epoch. Ticks are 100 ns, so dividing by 10000 turns 10,000,000
                    // ticks (one second) into 1000.
                    DateTime dtNow = System.DateTime.Now;
                    long ms = (dtNow.Ticks - dtStart.Ticks) / 10000;
                    string times = ms.ToString();

                    // The envelope replaces the plain message. It carries shopid in clear, the
                    // timestamp, and the Base64 ciphertext of the status JSON as offlineRequest.
                    zmgParam2 = "{";
                    zmgParam2 += "\"shopid\":\"" + dt.Rows[0]["shopid"] + "\"";
                    zmgParam2 += ",\"timestamp\":\"" + times + "\"";
                    zmgParam2 += ",\"offlineRequest\":\"" + zmgParam + "\"";
                    zmgParam2 += "}";
                    zmgRsult = HttpPost(zmgDomain, zmgParam2);

                }
                else
                {
                    // For other shops the plain JSON is posted unencrypted. The target URL comes
                    // from appSettings key ScanCodeStatusTest when isDemo is set, otherwise from
                    // ScanCodeStatus.
                    appUrl = "";
                    if (isDemo)
                    {
                        appUrl = EVMETOR.Common.SIString.TryStr(System.Configuration.ConfigurationManager.AppSettings["ScanCodeStatusTest"]);

                    }
                    else
                    {
                        appUrl = EVMETOR.Common.SIString.TryStr(System.Configuration.ConfigurationManager.AppSettings["ScanCodeStatus"]);

                    }

                    zmgRsult = HttpPost(appUrl, zmgParam2);


                }

                // The reply body is parsed as BaseResult, and its success flag becomes the
                // method's result. Network, HTTP or parse errors propagate to the SOAP caller.
                var resModel = Newtonsoft.Json.JsonConvert.DeserializeObject<JalviNo.CalteNo.Common.Smg.BaseResult>(zmgRsult);      // 反序列化 

                return resModel.success;
            }
            else
            {
                return false;
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }

       
    }




    /// <summary>
    /// Posts the body as UTF-8 JSON and returns the whole response text. ContentLength counts
    /// bytes, not characters, so one Chinese character adds 3. A non-success HTTP status makes
    /// GetResponse throw WebException.
    /// </summary>
    private static string HttpPost(string url, string body)
    {
        var requestEncoding = Encoding.UTF8;

        var byteArray = requestEncoding.GetBytes(body);
        // 发送报文
        var webRequest = (HttpWebRequest)HttpWebRequest.Create(url);
        webRequest.Method = "POST";
        webRequest.ContentType = "application/json";
        webRequest.ContentLength = byteArray.Length;
        var newStream = webRequest.GetRequestStream();
        newStream.Write(byteArray, 0, byteArray.Length);

        // 接收返回报文
        var webResponse = (HttpWebResponse)webRequest.GetResponse();
        using (var reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
        {
            return reader.ReadToEnd();
        }
    }


    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public System.Data.DataTable GetWOrderByWhere(string branchNo, string strwhere)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Returns takeaway orders for the branch filtered by strwhere. Errors propagate to the
            // caller.
            return posBll.GetWOrderByWhere(branchNo, strwhere);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }


    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public bool DealWOrder(string sheet_no)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Returns the business layer's result for processing one takeaway sheet.
            return posBll.DealWOrder(sheet_no);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public int CheckNewWOrder(string branchNo)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Returns the business layer's integer for the branch, and rethrows on error.
            return posBll.CheckNewWOrder(branchNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }


    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.ITEM)]
    public bool CheckPrice(string tableName, DateTime min,string branchNo)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Forwards the table name, the cut-off time min and the branch to the business layer,
            // returning its flag.
            return posBll.CheckPrice(tableName, min, branchNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }


    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.Prc)]
    public bool CheckPromotionProject(string tableName, DateTime min, string branchNo)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Same shape as CheckPrice, but for promotion projects; it is traced at the Prc level.
            return posBll.CheckPromotionProject(tableName, min,branchNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.ITEM)]
    public bool CheckItemInfo(string oldTS)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Passes the client's oldTS string to the business layer as given.
            return posBll.CheckItemInfo(oldTS);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public bool UpdateWorderState(string sheet_no, string source_id, bool isWRD)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // isWRD and source_id are forwarded with the sheet number; the result is the business
            // layer's flag.
            return posBll.UpdateWorderState(sheet_no,source_id,isWRD);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public string checkWOrderNewState(string sheet_no)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Returns the business layer's state string for the sheet.
            return posBll.checkWOrderNewState(sheet_no);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.VIP)]
    public DataTable GetSaleManByCardIds(string cardIds, string branchNo)
    {
        // ExecuteMethod runs the lambda with a business-layer instance. The table is named so ASMX
        // can serialize it, and cardIds is passed on as one string.
        return ExecuteMethod(bll =>
        {
            var dt = bll.GetSaleManByCardIds(cardIds, branchNo);
            dt.TableName = "GetSaleManByCardIds";
            return dt;
        });
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public string checkCHOrderNewState(string sheet_no)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Same as checkWOrderNewState, but it queries CH orders.
            return posBll.checkCHOrderNewState(sheet_no);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public string checkOrderRetStatus(string sheet_no)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Only the Data member of the result object reaches the client; any other fields it
            // carries are dropped.
            var result = posBll.checkOrderRetStatus(sheet_no);
            return result.Data;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

   
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public string getFlowNo(string orderno)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Returns the business layer's flow number for the order number.
            return posBll.getFlowNo(orderno);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public System.Data.DataTable GetWOrderNewByWhere(string currentBranchNo, string branchNo, string strwhere)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // The current branch and the queried branch are passed separately.
            return posBll.GetWOrderNewByWhere(currentBranchNo, branchNo, strwhere);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }



    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public bool SetWOrderPrint(string orderno)
    {
        // Passes false as ExecuteMethod's second argument alongside the print-flag update.
        return ExecuteMethod(bll => bll.SetWOrderPrint(orderno), false);
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public bool SetCHOrderPrint(string orderno)
    {
        // Same as SetWOrderPrint, but for CH orders.
        return ExecuteMethod(bll => bll.SetCHOrderPrint(orderno), false);
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public DataTable GetWOrderPayList(string orderno)
    {
        // The pay list is named "GetWOrderPayList" for serialization.
        return ExecuteMethod(bll =>
        {
            var dt = bll.GetWOrderPayList(orderno);
            dt.TableName = "GetWOrderPayList";
            return dt;
        });
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public string CheckNewWOrderNew(string branchNo)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Unlike CheckNewWOrder, this returns a string from the business layer.
            return posBll.CheckNewWOrderNew(branchNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public DataTable GetWOrderNewDetail(string sheet_no)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Returns the detail table for the sheet as the business layer builds it.
            return posBll.GetWOrderNewDetail(sheet_no);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public bool UpdateWOrderNewState(string strType, string sheet_no, string curFlowID, string modify_oper)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // strType, the current flow id and the modifying operator are forwarded with the sheet
            // number.
            return posBll.UpdateWOrderNewState(strType,sheet_no,curFlowID,modify_oper);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    /// <summary>
    /// 完善外卖信息
    /// </summary>
    /// <param name="orderDeliver">外卖更新信息</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public bool UpdateOrderDeliver(EVMETOR.ISHOP4.WEBSERVICE.Model.WOrder.UpdateOrderDeliverDTO orderDeliver)
    {
        // The delivery DTO goes through ExecuteMethod unchanged.
        return ExecuteMethod(bll => bll.UpdateOrderDeliver(orderDeliver), false);
    }

    /// <summary>
    /// 达达配送
    /// </summary>
    /// <param name="orderSend">配送参数</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public bool DadaOrderSend(EVMETOR.ISHOP4.WEBSERVICE.Model.WOrder.DadaOrderSendDTO orderSend)
    {
        // The send DTO goes through ExecuteMethod unchanged.
        return ExecuteMethod(bll => bll.DadaOrderSend(orderSend), false);
    }

    #endregion
    #region POS礼品订单
    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public System.Data.DataTable GetGiftOrderMasterByWhere(string branchNo, string strwhere)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Gift-order masters for the branch filtered by strwhere. Errors propagate to the
            // caller.
            return posBll.GetGiftOrderMasterByWhere(branchNo, strwhere);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public System.Data.DataTable GetGiftOrderDetailByWhere(string branchNo, string strwhere)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Gift-order details use the same branch and filter parameters as the masters.
            return posBll.GetGiftOrderDetailByWhere(branchNo, strwhere);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }


    [WebMethod]
    [Trace(TraceLevel = MyTrace.TraceLevel.WOrder)]
    public int CheckNewGiftOrder(string branchNo)
    {
        PosServiceBll posBll = new PosServiceBll();
        try
        {
            // Returns the business layer's integer for new gift orders at the branch.
            return posBll.CheckNewGiftOrder(branchNo);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            posBll = null;
        }
    }
    #endregion

    #region 扫码购AES加解密
    public static string EncodeAES(string text, string key, string iv)
    {

        // Uses CBC mode with PKCS7 padding. The key and IV are the UTF-8 bytes of the given
        // strings. Setting Key overrides the earlier KeySize, so the key must encode to 16, 24 or
        // 32 bytes, and the IV must be exactly 16. For example, "abc" as a key throws
        // CryptographicException.
        RijndaelManaged rijndaelCipher = new RijndaelManaged();
        rijndaelCipher.Mode = CipherMode.CBC;
        rijndaelCipher.Padding = PaddingMode.PKCS7;
        rijndaelCipher.KeySize = 128;
        rijndaelCipher.BlockSize = 128;
        byte[] pwdBytes = System.Text.Encoding.UTF8.GetBytes(key);
        rijndaelCipher.Key = pwdBytes;
        rijndaelCipher.IV = System.Text.Encoding.UTF8.GetBytes(iv);
        ICryptoTransform transform = rijndaelCipher.CreateEncryptor();
        byte[] plainText = System.Text.Encoding.UTF8.GetBytes(text);
        // PKCS7 always adds padding. A 5-byte text yields one 16-byte block (24 Base64
        // characters); a 16-byte text yields 32 bytes (44 characters).
        byte[] cipherBytes = transform.TransformFinalBlock(plainText, 0, plainText.Length);
        return Convert.ToBase64String(cipherBytes);
    }

    /// <summary>
    /// AES 解密
    /// </summary>
    /// <param name="text"></param>
    /// <param name="key"></param>
    /// <param name="iv"></param>
    /// <returns></returns>
    public static string DecodeAES(string text, string key, string iv)
    {

        // Reverses EncodeAES with the same mode, padding, key and IV rules. Text that is not valid
        // Base64 makes FromBase64String throw FormatException.
        RijndaelManaged rijndaelCipher = new RijndaelManaged();
        rijndaelCipher.Mode = CipherMode.CBC;
        rijndaelCipher.Padding = PaddingMode.PKCS7;
        rijndaelCipher.KeySize = 128;
        rijndaelCipher.BlockSize = 128;
        byte[] encryptedData = Convert.FromBase64String(text);
        byte[] pwdBytes = System.Text.Encoding.UTF8.GetBytes(key);
        rijndaelCipher.Key = pwdBytes;
        rijndaelCipher.IV = System.Text.Encoding.UTF8.GetBytes(iv);
        ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
        byte[] plainText = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
        return System.Text.Encoding.UTF8.GetString(plainText);
    }
    #endregion
}
