/*
 * Handles POS requests for stored-value payment, client information, cashier OpenId binding and
 * the QR login registration check. SavPaySubmit reads the posted payment record and queues it
 * through WaitQueueSavPayFactory.Add. Only if that succeeds does it look up the card, then report
 * the card's state with the flow number and amount that were paid. The other endpoints hand off
 * directly to LoginController, IPHelper or the shared bll instance. The nested classes carry an
 * error code, an error message and a result, typed either as a string or as order status data.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.Cashier;
using JalviNo.eShop.PosModel.vip;
using JalviNo.eShop.PosModel.VipPay;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.WebApi.Common;
using JalviNo.CalteNo.WebApi.Adm;
using Newtonsoft.Json.Linq;
using Evmetor.Payments;
using JalviNo.CalteNo.Common;
using zlib;
using Evmetor.Payments.SF;
using JalviNo.eShop.PosModel.mkt;
using JalviNo.eShop.PosModel.RefundOrder3;
using JalviNo.eShop.PosModel.RefundPay;
using JalviNo.eShop.PosModel.CashierOrderRefund;
using JalviNo.eShop.PosModel.CashierOperation;
using JalviNo.eShop.PosModel.BossX;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.WebApi.Common.Util;
using JalviNo.eShop.PosModel.Erp.so;
using JalviNo.CalteNo.Common.PrintSocket;
using JalviNo.eShop.PosModel.NonsensitiveUnion;
using JalviNo.eShop.PosModel.CrmFlow;
using WxPayAPI;
using JalviNo.eShop.PosModel.YsVipMkt;
using JalviNo.eShop.PosModel.WxInvoice;
using System.Web.UI;
using JalviNo.eShop.PosModel.Param;
using JalviNo.eShop.PosModel.AdmArchWorkbench;
using JalviNo.eShop.PosModel.gzbss;
using JalviNo.CalteNo.WebApi.Common.Util.ApiMaticRealize;
using JalviNo.eShop.PosModel.NtUnionPay;
using JalviNo.CalteNo.Application.RefundMerge;
using JalviNo.CalteNo.PublicComponent;
using JalviNo.eShop.PosModel.CrmFlowStream;
using JalviNo.eShop.PosModel.patent;
using JalviNo.eShop.PosModel.PosOrder;
using JalviNo.eShop.PosModel.VipLabel;
using JalviNo.eShop.PosModel.VipXF;
using JalviNo.eShop.PosModel.VipUpdate;
using JalviNo.eShop.PosModel.VipValPointR;
using JalviNo.eShop.PosModel.WarLicense;
using JalviNo.eShop.PosModel.CrmJFSJZZ;
using JalviNo.eShop.PosModel.VipSearch;
using JalviNo.eShop.PosModel.CrmVipLock;
using JalviNo.eShop.PosModel.XFGetVip;
using JalviNo.eShop.PosModel.Cashier.Refund;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    /// <summary>
    /// 提供POS与off 通信的接口。(tabbed扫码端)
    /// </summary>
    /// <remarks>
    /// 返回结果全部动态结构，包含{success:boolean,message:string,resoult:object}
    /// <br />
    /// <b>重要提示：凡是在该类中使用的时间一定是基于Asia/Shanghai（中华人民共和国 GMT 8）。</b>
    /// </remarks>
    public partial class POSController : POSControllerBase
    {
        private static readonly string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

        #region savpay

        /// <summary>
        /// 储值消费
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.PAY)]
        public SavPaySubmitResult SavPaySubmit()
        {

            // The result is created outside every try block, so the method returns a populated
            // object even when an exception is thrown.
            SavPaySubmitResult r = new SavPaySubmitResult();
            try
            {

                // If the body cannot be read into a SavPaySubmitParam, an empty
                // t_rm_vip_savpay_temp is used, so Add still runs and reports its own failure
                // message.
                var p = this.GetPostData<SavPaySubmitParam>();
                var temp = (p != null ? p.savPay : new t_rm_vip_savpay_temp());
                StoredSavDTO row = new StoredSavDTO();
                string Resultmessage = string.Empty;

                // Add gives back the success flag, fills row and may rewrite Resultmessage. The
                // row's flag is copied onto the result so the caller sees it without unpacking
                // Row.
                r.success = WaitQueueSavPayFactory.Add(temp,out row,ref Resultmessage);
                r.message = Resultmessage;
                r.Row = row;
                r.flag = row.flag;
                // The card lookup sits in its own try so that if it fails, the payment result
                // already recorded stays as it is. Only CardReault is cleared and success stays
                // true.
                try
                {
                    if (r.success)
                    {
                        SavPayCardResult Cardrow = new SavPayCardResult();
                        SavPayCardParam Cardparam = new SavPayCardParam();
                        Cardparam.card_id = temp.card_id;
                        // The card is looked up by the card_id of the submitted record. The
                        // message this lookup returns replaces the one from Add.
                        WaitQueueSavPayFactory.GetSavPayCard(Cardparam, ref Cardrow, ref Resultmessage);
                        Cardrow.flow_no = temp.flow_no;
                        // A missing pay_num is reported as 0 rather than left unset.
                        Cardrow.pay_num = temp.pay_num == null ? 0 : temp.pay_num.Value;
                        r.message = Resultmessage;
                        r.CardReault = Cardrow;
                    }
                }
                catch (Exception ce)
                {
                    Logger.Error("SavPaySubmit GetSavPayCard", ce);
                    r.CardReault = null;
                }



                // Logs the request and the response as JSON, but only on the path where no
                // exception reached the outer catch.
                Logger.DebugFormat("SavPaySubmit:{0}=>{1}", CommonBLL.ToJson(p), CommonBLL.ToJson(r));
            }
            catch (Exception e)
            {
                // Any exception that escapes, including one thrown by Add, marks the call as
                // failed and returns the full exception text as the message.
                Logger.Error("SavPaySubmit", e);
                r.success = false;
                r.message = e.ToString();
            }


            return r;

        }


        #endregion

        #region 微信设置 控制器


        #region 获取隐私链接
        /// <summary>
        /// 获取隐私链接
        /// </summary>
        /// <returns>获取隐私链接</returns>
        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
        public string GetPrivacyLink()
        {
            // Each call builds a new LoginController and returns its link object as a JSON string.
            LoginController loginController = new LoginController();
            JObject jo = loginController.GetLink();
            return jo.ToString();

        }

        #endregion

        #endregion

        #region 获取客户端真实IP
        /// <summary>
        /// 获取客户端真实IP
        /// </summary>
        /// <returns></returns>
        [HttpPost()]
        public string GetClientIP()
        {
            return IPHelper.GetIP();
        }
        #endregion

        #region 收银员微信绑定

        #region 绑定收银员登录微信OpenId
        /// <summary>
        /// 绑定收银员登录微信OpenId
        /// </summary>
        /// <param name="cashierId"></param>
        /// <param name="openId"></param>
        /// <returns></returns>
        [HttpPost]
        public Application.Core.Result<int> BindCashierLoginWxOpenId(string cashierId, string openId)
        {
            // The bll result is returned unchanged, so errors come back inside the Result<int>
            // rather than as exceptions.
            return bll.BindCashierLoginWxOpenId(cashierId, openId);

        }


        #endregion
        #endregion

        #region [前台二维码登录已经单据扫码汇总的接口]


        /// <summary>
        /// 检查是否设置了注册
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
        public bool QrLoginRegist(string branchNo)
        {
            // The branch number is trimmed so that padded input matches. A null branchNo throws
            // here, before bll is ever called.
            return bll.QrLoginRegist(branchNo.Trim());
        }


        #endregion

        /// <summary>
        /// Envelope whose payload is a plain string.
        /// </summary>
        public class ReturnMsg
        {
            public string ErrorCode { get; set; }

            public string ErrorMessage { get; set; }

            public string Result { get; set; }
        }

        /// <summary>
        /// Same envelope shape as ReturnMsg, but the payload is a TakeOutInfo.
        /// </summary>
        public class RetReturnMsg
        {
            public string ErrorCode { get; set; }

            public string ErrorMessage { get; set; }

            public TakeOutInfo Result { get; set; }
        }

        /// <summary>
        /// Order status data: an order identifier together with its status and refund status, all
        /// as strings.
        /// </summary>
        public class TakeOutInfo
        {
            public string orderId { get; set; }

            public string status { get; set; }

            public string refundStatus { get; set; }
        }

    }
}
