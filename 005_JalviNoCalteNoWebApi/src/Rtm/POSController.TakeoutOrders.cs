/*
 * Exposes POS HTTP POST endpoints for weighed-goods sales, barcode and stock lookups, VIP birthday
 * and new-customer plans, customer delivery flows and takeout orders. Most actions read arguments
 * from the query or a posted body via GetPostData, call the shared bll object, and return either a
 * primitive or a DataTable packed by DataTableConvertor.ToBinaryString. The two takeout actions
 * instead post JSON to a configured external URL through CreatePostHttpResponse and map the
 * reply's ErrorCode into a ResponseDto. The two sale-insert actions flatten a posted combination
 * table into a string dictionary before handing it to the business layer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.Http;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Application.Core.Pay;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.VIP;
using JalviNo.CalteNo.Domain.VIP.Query;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.Common;
using JalviNo.eShop.PosModel.common;
using JalviNo.eShop.PosModel.Weixin;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using Newtonsoft.Json;
using System.Net;
using System.IO;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using EVMETOR.Common;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    public partial class POSController : POSControllerBase
    {
        /// <summary>
        /// Records a weighed-goods sale: the posted body carries the sale lines in dataTableOne and
        /// combination-item rows in dataTableTwo. The result is serialized JSON whose shape depends
        /// on which path returns.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string InserGoodsFlowForWeight(string branchNo, string card_id, string operId, decimal adAcc, string memo)
        {
            // GetPostData is called before the try block, so a malformed body throws out of the
            // action rather than reaching the error log below.
            TwoDataTableDto item = base.GetPostData<TwoDataTableDto>();
            DataTable saleFlows = item.dataTableOne;
            DataTable infor = item.dataTableTwo;
            string saleId = string.Empty;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                // card_id arrives DES-encrypted with the PosDesKey app setting; the decrypted text
                // must itself be a JSON string literal, because it is deserialized as a string
                // before use.
                card_id = JsonConvert.DeserializeObject<string>(PubClass.DESDecrypt(card_id, ConfigurationManager.AppSettings["PosDesKey"]));
                // A null or empty combination table leaves dic empty, and the business call still
                // runs with just the sale lines.
                if (infor != null && infor.Rows.Count > 0)
                {
                    foreach (DataRow dr in infor.Rows)
                    {
                        // Each combination row adds two entries: item_no mapped to its
                        // comb_item_no, and a composite key mapped to the quantity. A repeated
                        // item_no makes Dictionary.Add throw ArgumentException, which the catch
                        // below turns into a failed result.
                        dic.Add(dr["item_no"].TryStr(), dr["comb_item_no"].TryStr());
                        // Convert.ToChar(35) is '#', so item "A1" with combination "C9" and qty 2
                        // yields key "A1#C9" → "2"; a null item_qty falls back to "1" through
                        // TryStr's default.
                        dic.Add(dr["item_no"].TryStr() + Convert.ToChar(35) + dr["comb_item_no"].TryStr(), dr["item_qty"].TryStr("1"));
                    }
                }
                // TradeVersions is read from system settings with "0" as the default and passed
                // through to the business layer unchanged.
                string TradeVersions = GetSystemValue("TradeVersions", "0");
                // saleId is passed by ref, so any value the business call assigns before it throws
                // is still visible in the catch block.
                ExecuteResult executeResult = bll.InserGoodsFlowForWeight(TradeVersions, saleFlows, dic, branchNo, card_id, operId, adAcc, memo, ref saleId);
                return JsonConvert.SerializeObject(executeResult);
            }
            catch (Exception exception)
            {
                // Logs the timestamp, the throwing method and the message; the stack trace is not
                // included.
                string errStr = string.Format("时间：{0:yyyy-MM-dd HH:mm:ss}\r\n 目标函数：{1}\r\n 错误信息：{2}", DateTime.Now, exception.TargetSite, exception.Message);
                SaveErrorLog(errStr);
                // With no sale id assigned yet, the caller receives a serialized ExecuteResult
                // with success false.
                if (saleId == string.Empty)
                {
                    ExecuteResult result = new ExecuteResult(false, saleId);
                    return JsonConvert.SerializeObject(result);
                }
                // Once a sale id exists, only that id is serialized as a bare JSON string, so the
                // caller must handle two response shapes.
                return JsonConvert.SerializeObject(saleId);
            }
            finally
            {
                dic = null;
            }
        }
        /// <summary>
        /// Same flow as InserGoodsFlowForWeight, with payment type, pay flow number, cash amount
        /// and an incoming saleId added. card_id is forwarded without the DES decryption step.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string InserGoodsFlowForWeightWithMoney(string branchNo, string card_id, string operId, decimal adAcc, string payType, string payFlowno, decimal cashAmt, string saleId, string memo)
        {
            TwoDataTableDto item = base.GetPostData<TwoDataTableDto>();
            DataTable saleFlows = item.dataTableOne;
            DataTable infor = item.dataTableTwo;
            // checkdata from the posted body is forwarded to the business layer as its str
            // argument.
            string str = item.checkdata;
            string retSaleId = string.Empty;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                // Builds the same two-entries-per-row dictionary as the method above; the
                // duplicate-key and default-quantity rules are identical.
                if (infor != null && infor.Rows.Count > 0)
                {
                    foreach (DataRow dr in infor.Rows)
                    {
                        dic.Add(dr["item_no"].TryStr(), dr["comb_item_no"].TryStr());
                        dic.Add(dr["item_no"].TryStr() + Convert.ToChar(35) + dr["comb_item_no"].TryStr(), dr["item_qty"].TryStr("1"));
                    }
                }
                string TradeVersions = GetSystemValue("TradeVersions", "0");
                // retSaleId, not the incoming saleId, is the ref output that the catch block
                // inspects.
                ExecuteResult result = bll.InserGoodsFlowForWeightWithMoney(TradeVersions, saleFlows, dic, branchNo, card_id, operId, adAcc, payType, payFlowno, cashAmt, saleId, memo, str, ref retSaleId);
                return JsonConvert.SerializeObject(result);
            }
            catch (Exception exception)
            {
                string errStr = string.Format("时间：{0:yyyy-MM-dd HH:mm:ss}\r\n 目标函数：{1}\r\n 错误信息：{2}", DateTime.Now, exception.TargetSite, exception.Message);
                SaveErrorLog(errStr);
                // An empty retSaleId yields a failed ExecuteResult; otherwise the bare id string
                // is returned.
                if (retSaleId == string.Empty)
                {
                    ExecuteResult res = new ExecuteResult(false, retSaleId);
                    return JsonConvert.SerializeObject(res);
                }
                return JsonConvert.SerializeObject(retSaleId);
            }
            finally
            {
                dic = null;
            }
        }

        /// <summary>
        /// Returns barcode details for a weighed item as a binary-packed table named after the
        /// action; blEmpty is passed straight to the business layer.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetItemBarCodeInfoForWeight(string itemNo, string itemBarCode, string branchNo, bool blEmpty)
        {
            // TableName is set on the returned table, so a null result from the business layer
            // would throw here.
            DataTable dt = bll.GetItemBarCodeInfoForWeight(itemNo, itemBarCode, branchNo, blEmpty);
            dt.TableName = "GetItemBarCodeInfoForWeight";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetItemBarCodeInfoForWeightOfProductDate(string itemNo, string ProductDateStr, string branchNo)
        {
            // The production date arrives as a string and is converted by ParseDateTime before the
            // lookup.
            DateTime ProductDate = ParseDateTime(ProductDateStr);
            DataTable dt = bll.GetItemBarCodeInfoForWeightOfproduceDate(itemNo, ProductDate, branchNo);
            dt.TableName = "GetItemBarCodeInfoForWeightOfProductDate";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetItemBarCodeInfoForWeightOfVildeDate(string itemNo, string VildeDateStr, string branchNo)
        {
            DateTime vildeDate = ParseDateTime(VildeDateStr);
            DataTable dt = bll.GetItemBarCodeInfoForWeightOfvalidDate(itemNo, vildeDate, branchNo);
            dt.TableName = "GetItemBarCodeInfoForWeightOfVildeDate";
            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Takes the list of item numbers from the POST body and returns their auto-convert main
        /// items from a fresh PCPriceFlowMasterBll created for this call.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetAutoConvertMainItems()
        {
            string[] itemnos = base.GetPostData<string[]>();
            PCPriceFlowMasterBll mBll = new PCPriceFlowMasterBll();
            try
            {
                DataTable dt = mBll.GetAutoConvertMainItemsDT(itemnos);
                dt.TableName = "GetAutoConvertMainItemsDT";
                return DataTableConvertor.ToBinaryString(dt);
            }
            catch (Exception ex)
            {
                // Exceptions are rethrown to the Web API pipeline; the finally block only drops
                // the local reference.
                throw ex;
            }
            finally
            {
                mBll = null;
            }
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public decimal GetItemStockQtyForWeight(string branchNo, string itemNo)
        {
            return bll.GetItemStockQtyForWeight(branchNo, itemNo);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public decimal GetItemBarcodeStockQtyForWeight(string branchNo, string itemNo, string barcode)
        {
            return bll.GetItemBarcodeStockQtyForWeight(branchNo, itemNo, barcode);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string ItemConvert(string itemNo)
        {
            return bll.ItemConvert(itemNo);
        }

        /// <summary>
        /// Looks up goods for a VIP by branch and numeric VIP value; cashierNo defaults to an empty
        /// string when omitted.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetGoodsByVipForWeight(string branchNo, decimal vipNum, string cashierNo = "")
        {
            DataTable item = bll.GetGoodsByVipForWeight(branchNo, vipNum, cashierNo);
            // A null result is replaced with an empty table so that the name can still be set and
            // the client always receives a decodable payload.
            if (item == null)
            {
                item = new DataTable();
            }
            item.TableName = "GetGoodsByVipForWeight";
            return DataTableConvertor.ToBinaryString(item);
        }

        /// <summary>
        /// Passes null as the second argument of the business call, and the returned table is named
        /// before packing.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipGiftCertInfoForWeight(string cardId)
        {
            DataTable certInfo = bll.GetVipGiftCertInfoForWeight(cardId, null);
            certInfo.TableName = "GetVipGiftCertInfoForWeight";
            return DataTableConvertor.ToBinaryString(certInfo);
        }

        /// <summary>
        /// The whole DataSet comes from the POST body; the business layer's result is packed and
        /// returned as-is.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string SavePosLuggageForWeight(bool isJC, string returnflow)
        {
            DataSet dset = base.GetPostData<DataSet>();
            return DataTableConvertor.ToBinaryString(bll.SavePosLuggageForWeight(dset, isJC, returnflow));
        }

        /// <summary>
        /// Wraps the price change in a ResponseDto: Result carries the business layer's boolean,
        /// and message carries any exception text.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.PX)]
        [HttpPost]
        public ResponseDto<bool> ChangeSalePrice(string itemNo, string branchNo, string operID, decimal oldSalePrice, decimal newSalePrice, string computerName)
        {
            ResponseDto<bool> resDto = new ResponseDto<bool>();
            bool retIsOk = false;
            string err = string.Empty;
            try
            {
                // If the call throws, retIsOk stays false and the exception message is returned
                // instead of propagating.
                retIsOk = bll.ChangeSalePrice(itemNo, branchNo, operID, oldSalePrice, newSalePrice, computerName);
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            resDto.Result = retIsOk;
            resDto.message = err;
            return resDto;
        }

        /// <summary>
        /// Returns the VIP sales table under the name GetVipSaleOfThreeInfo, which differs from the
        /// action name.
        /// </summary>
        [HttpPost]
        public string GetVipSaleOfThree(string card_id)
        {
            DataTable dt = bll.GetVipSaleOfThree(card_id);
            dt.TableName = "GetVipSaleOfThreeInfo";
            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// The filter text is read from the POST body and passed to the business layer together
        /// with both branch numbers; the returned table is packed without renaming.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetCHOrderNewByWhere(string currentBranchNo, string branchNo)
        {
            string strWhere = base.GetPostData<string>();
            DataTable dt = bll.GetCHOrderNewByWhere(currentBranchNo, branchNo, strWhere);
            return DataTableConvertor.ToBinaryString(dt);
        }
        /// <summary>
        /// Uploads a posted table of birthday-plan flow rows and returns the business layer's
        /// success flag.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel= TraceLevel.VIP)]
        public bool UploadVipBirthdayPlanFlow()
        {
            DataTable flowTable = base.GetPostData<DataTable>();
            return bll.UploadVipBirthdayPlanFlow(flowTable);
        }
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public bool IsTheMembersEnjoyedABirthdayDiscount(string vipCardId)
        {
            return bll.IsTheMembersEnjoyedABirthdayDiscount(vipCardId);
        }
        /// <summary>
        /// Activity numbers come from the POST body as a JSON list, while the card id comes from
        /// the query.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetNewCustomerPlanDetails(string cardId)
        {
            List<string> activityNoList = base.GetPostData<List<string>>();
            DataTable membersNewCustomerPlans = bll.GetNewCustomerPlanDetails(activityNoList, cardId);
            membersNewCustomerPlans.TableName = "GetNewCustomerPlanDetails";
            return DataTableConvertor.ToBinaryString(membersNewCustomerPlans);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipBirthdayPlanNo(string flowNo)
        {
            DataTable no = bll.GetVipBirthdayPlanNo(flowNo);
            no.TableName = "GetVipBirthdayPlanNo";
            return DataTableConvertor.ToBinaryString(no);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetToRetCHOrderByWhere(string currentBranchNo, string branchNo)
        {
            string strWhere = base.GetPostData<string>();
            DataTable dt = bll.GetToRetCHOrderByWhere(currentBranchNo, branchNo, strWhere);
            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Applies the given state and reason to a sheet through the business layer and returns its
        /// boolean.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public bool DealCHOrder(string sheet_no, string orderState, string backReason)
        {
            return bll.DealCHOrder(sheet_no, orderState, backReason);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public bool UpdateCHOrderNewState(string strType, string sheet_no, string curFlowID, string modify_oper)
        {
            return bll.UpdateCHOrderNewState(strType, sheet_no, curFlowID, modify_oper);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetCHOrderNewDetail(string sheet_no)
        {
            DataTable dt = bll.GetCHOrderNewDetail(sheet_no);
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public string CheckNewChOrderNew(string branchNo)
        {
            return bll.CheckNewChOrderNew(branchNo);
        }
        /// <summary>
        /// Pushes a takeout order action to the external takeout service and reports its outcome.
        /// success is true unless the service returns an ErrorCode other than the literal "sucess".
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public ResponseDto UpdateOrderState(string funcName, string online_billno, string businessType, string reason, string offline_branchNo, bool isDemo)
        {
            ResponseDto resDto = new ResponseDto();
            bool retDo = true;
            string err = string.Empty;
            string errcode = string.Empty;
            string lineBranchNo = string.Empty;
            // A trimmed type longer than two characters that contains "EL" is collapsed to "EL"
            // before the branch lookup; for example, "ELM" becomes "EL". The check is
            // case-sensitive.
            if (businessType.Trim().Length > 2 && businessType.Trim().Contains("EL"))
            {
                businessType = "EL";
            }
            // The online branch number is resolved from the collapsed type and the offline branch.
            lineBranchNo = bll.GetLineBranchNo(businessType, offline_branchNo);
            // After the lookup, "EL" in any letter case is expanded to "ELM" for the remote call,
            // so both "ELM" and "el" are sent as "ELM".
            if (businessType.ToUpper() == "EL")
            {
                businessType = "ELM";
            }
            string Url = string.Empty;
            // isDemo selects between the TakeOutTestUrl and TakeOutUrl app settings.
            if (isDemo)
            {
                // When the selected setting is absent, the action returns success true with no
                // message and makes no HTTP call.
                if (ConfigurationManager.AppSettings["TakeOutTestUrl"] == null) { resDto.success = retDo; return resDto; }
                Url = ConfigurationManager.AppSettings["TakeOutTestUrl"].TryStr();
            }
            else
            {
                if (ConfigurationManager.AppSettings["TakeOutUrl"] == null) { resDto.success = retDo; return resDto; }
                Url = ConfigurationManager.AppSettings["TakeOutUrl"].TryStr();
            }
            // Anonymous-object property names become the JSON field names the remote service
            // receives.
            object PostData = new { OnlineBillNo = online_billno, busNo = lineBranchNo, businessType = businessType, functionName = funcName, reason = reason  };
            // The body is read fully as UTF-8, and the reader and response are closed before
            // deserializing.
            HttpWebResponse response = CreatePostHttpResponse(Url, JsonConvert.SerializeObject(PostData));
            Stream stream = response.GetResponseStream();
            StreamReader sr = new StreamReader(stream, Encoding.UTF8);
            string strContent = sr.ReadToEnd();
            sr.Close();
            response.Close();
            // A null deserialization result leaves success true with an empty message.
            ReturnMsg retMsg = JsonConvert.DeserializeObject<ReturnMsg>(strContent);
            if (retMsg != null)
            {
                // An empty ErrorCode is treated as a failure and gets a fixed "order not found"
                // message.
                if (string.IsNullOrEmpty(retMsg.ErrorCode))
                {
                    retDo = false;
                    err = "没有找到这个订单";
                }
                else if (retMsg.ErrorCode.ToLower() != "sucess")
                {
                    // Any other code is compared in lowercase against "sucess"; on a mismatch, the
                    // lowercase code and the service's ErrorMessage are returned.
                    string tempErr = retMsg.ErrorCode.ToLower();
                    retDo = false;
                    err = retMsg.ErrorMessage;
                    errcode = tempErr;
                }
            }
            resDto.message = err;
            resDto.ErrorCode = errcode;
            resDto.success = retDo;
            return resDto;
        }

        /// <summary>
        /// Queries the takeout service for an order's status using the same type mapping, URL
        /// choice and request body as UpdateOrderState. The incoming Status and refundStatus are
        /// echoed back unless the reply carries a result object.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public ResponseDto<QueryOrderStateResultDto> QueryOrderState(string funcName, string online_billno, string businessType, string reason, string offline_branchNo
            , string Status, string refundStatus,bool isDemo)
        {
            // Result is created up front, so the early return for a missing URL still carries a
            // non-null, empty result object.
            ResponseDto<QueryOrderStateResultDto> resDto = new ResponseDto<QueryOrderStateResultDto> { Result = new QueryOrderStateResultDto() };
            RetReturnMsg retxxMsg = new RetReturnMsg();
            bool retDo = true;
            string err = string.Empty;
            string errcode = string.Empty;
            string lineBranchNo = string.Empty;
            if (businessType.Trim().Length > 2 && businessType.Trim().Contains("EL"))
            {
                businessType = "EL";
            }
            lineBranchNo = bll.GetLineBranchNo(businessType, offline_branchNo);
            if (businessType.ToUpper() == "EL")
            {
                businessType = "ELM";
            }
            string Url = string.Empty;
            if (isDemo)
            {
                // A missing URL setting returns success true with empty status fields.
                if (ConfigurationManager.AppSettings["TakeOutTestUrl"] == null) { resDto.success = retDo; return resDto; }
                Url = ConfigurationManager.AppSettings["TakeOutTestUrl"].TryStr();
            }
            else
            {
                if (ConfigurationManager.AppSettings["TakeOutUrl"] == null) { resDto.success = retDo; return resDto; }
                Url = ConfigurationManager.AppSettings["TakeOutUrl"].TryStr();
            }
            object PostData = new { OnlineBillNo = online_billno, busNo = lineBranchNo, businessType = businessType, functionName = funcName, reason = reason };
            HttpWebResponse response = CreatePostHttpResponse(Url, JsonConvert.SerializeObject(PostData));
            Stream stream = response.GetResponseStream();
            StreamReader sr = new StreamReader(stream, Encoding.UTF8);
            string strContent = sr.ReadToEnd();
            sr.Close();
            response.Close();
            // The reply is deserialized as RetReturnMsg, whose Result holds the order's status
            // fields.
            retxxMsg = JsonConvert.DeserializeObject<RetReturnMsg>(strContent);
            if (retxxMsg != null)
            {
                // An empty ErrorCode marks failure but, unlike UpdateOrderState, sets no message.
                if (string.IsNullOrEmpty(retxxMsg.ErrorCode))
                {
                    retDo = false;
                }
                else if (retxxMsg.ErrorCode.ToLower() != "sucess")
                {
                    retDo = false;
                    errcode = retxxMsg.ErrorCode.ToLower();
                    err = retxxMsg.ErrorMessage;
                }
                // The status fields are copied even when the ErrorCode marked a failure, as long
                // as Result is present.
                TakeOutInfo retMsg = retxxMsg.Result;
                if (retMsg != null)
                {
                    Status = retMsg.status;
                    refundStatus = retMsg.refundStatus;
                }
            }
            // Status and refundStatus now hold either the remote values or the caller's original
            // arguments.
            resDto.Result.Status = Status;
            resDto.Result.refundStatus = refundStatus;
            resDto.message = err;
            resDto.ErrorCode = errcode;
            resDto.success = retDo;
            return resDto;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.WOrder)]
        public bool UpdateRetApplyState(string orderno, string branchNo, string businessType, string orderState)
        {
            return bll.UpdateRetApplyState(orderno, branchNo, businessType, orderState);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public bool UpdatePosCHOrder()
        {
            DataTable dt = base.GetPostData<DataTable>();
            return bll.UpdatePosCHOrder(dt);
        }

        #region HttpWebRequest请求
        /// <summary>  
        /// 验证证书  
        /// </summary>  
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts a server certificate only when the SSL policy check reports no errors.
            return errors == SslPolicyErrors.None;
        }
        /// <summary>
        /// Posts a JSON string to url and returns the HTTP response, including error responses.
        /// </summary>
        public static HttpWebResponse CreatePostHttpResponse(string url, string parameters)
        {
            HttpWebRequest request = null;

            //验证证书
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);

            // Before this request, ServerCertificateValidationCallback is set process-wide to
            // CheckValidationResult, so it applies to every HTTPS request made through
            // ServicePointManager, not only this one.
            request = WebRequest.Create(url) as HttpWebRequest;
            // Requests use HTTP/1.0, a JSON content type with UTF-8 charset, and the class's
            // DefaultUserAgent.
            request.ProtocolVersion = HttpVersion.Version10;
            request.Method = "POST";
            request.ContentType = "application/json;charset=utf-8";
            request.UserAgent = DefaultUserAgent;
            // Adds a custom header named ContentLength whose value is the UTF-8 byte count of the
            // body; for example, "{}" gives "2".
            request.Headers.Add("ContentLength", Encoding.UTF8.GetBytes(parameters).Length + "");

            // The writer is disposed in finally, which closes the request stream; the body must be
            // complete before GetResponse is called.
            Stream stream = request.GetRequestStream();
            StreamWriter optionswriter = new StreamWriter(stream);
            try
            {
                optionswriter.Write(parameters);
            }
            finally
            {
                if (optionswriter != null)
                    optionswriter.Dispose();
            }


            HttpWebResponse response;
            try
            {
                // A non-success HTTP status raises WebException, so the error body is recovered
                // from the exception instead.
                response = request.GetResponse() as HttpWebResponse;
            }
            catch (WebException ex)
            {
                // ex.Response is null when no response was received at all, in which case null is
                // returned.
                response = ex.Response as HttpWebResponse;
            }
            return response;
        }
        
        #endregion

        /// <summary>
        /// Both period bounds arrive as strings and go through ParseDateTime; the result is
        /// returned as a table named PXItemInfo.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PX)]
        public string GetPXItemInfo(string t1Str, string t2Str, string branchNo)
        {
            DateTime t1 = ParseDateTime(t1Str);
            DateTime t2 = ParseDateTime(t2Str);
            DataTable dt = bll.GetPXItemInfo(t1, t2, branchNo);
            dt.TableName = "PXItemInfo";
            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Inserts a customer delivery record deserialized from the POST body and returns the
        /// business layer's flag.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        //插入顾客发货流水
        public bool InsertCSFlow()
        {
            EVMETOR.ISHOP4.WEBSERVICE.Model.t_rm_salecust_send csMod = base.GetPostData<EVMETOR.ISHOP4.WEBSERVICE.Model.t_rm_salecust_send>();
            return bll.InsertCSFlow(csMod);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public bool UpdateCSFlow(string sheet_no)
        {
            return bll.UpdateCSFlow(sheet_no);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetCSOrderNewDetail(string branch_no, string pay_flag, string flow_no)
        {
            DataTable dt = bll.GetCSOrderNewDetail(branch_no, pay_flag, flow_no);
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetSaleFlowInfo(string branchNo, string flowNo)
        {
            return DataTableConvertor.ToBinaryString(bll.GetSaleFlowInfo(branchNo, flowNo));
        }

        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        public string GetPayFlowDetails(string branchNo, string flowNo)
        {
            return DataTableConvertor.ToBinaryString(bll.GetPayFlowDetails(branchNo, flowNo));
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string WsGetSelect(string branchNo, string flowNo)
        {
            return DataTableConvertor.ToBinaryString(bll.WsGetSelect(branchNo, flowNo));
        }

        /// <summary>
        /// Updates a customer delivery record from the posted model.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public bool CusSend_Update()
        {
            EVMETOR.ISHOP4.WEBSERVICE.Model.t_rm_salecust_send model = base.GetPostData<EVMETOR.ISHOP4.WEBSERVICE.Model.t_rm_salecust_send>();
            // The business layer returns a count; any positive value is reported as true.
            return bll.CusSend_Update(model) > 0;
        }

        [Trace(TraceLevel = TraceLevel.PAY)]
        [HttpPost]
        public bool IsExistEvmetorPayFlowNo(string value)
        {
            return bll.IsExistEvmetorPayFlowNo(value);
        }

        /// <summary>
        /// The stock table comes from the POST body, and isJC is passed through unchanged.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public bool SavePosJcItemStock(bool isJC)
        {
            DataTable dt = base.GetPostData<DataTable>();
            return bll.SavePosJcItemStock(dt, isJC);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetSupplies(string branchNo)
        {
            return DataTableConvertor.ToBinaryString(bll.GetSupplies(branchNo));
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetSuppliesByFilter(string branchNo, string supNo)
        {
            return DataTableConvertor.ToBinaryString(bll.GetSuppliesByFilter(branchNo, supNo));
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetCustomersByFilter(string branchNo, string supNo, string operId)
        {
            return DataTableConvertor.ToBinaryString(bll.GetCustomersByFilter(branchNo, supNo,operId));
        }
        /// <summary>
        /// Returns the cert bag entries for certb_id, packed as a table named GetCertbagsInfoList.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetCertbagsInfoList(string certb_id)
        {
            DataTable certInfo = bll.GetCertbagsInfoList(certb_id);
            certInfo.TableName = "GetCertbagsInfoList";
            return DataTableConvertor.ToBinaryString(certInfo);
        }
    }
}
