/*
 * Exposes POST endpoints of the POS controller for member (VIP) cards, mother-and-baby member
 * data, SMS verification codes, sale and return flows, mail messages, member settlements and JiCi
 * packages. Nearly every endpoint forwards its arguments to the shared bll object and returns
 * bll's result. Results that come back as a DataTable or DataSet are named and turned into a
 * string with DataTableConvertor or DataSetConvertor before they go to the client. Some endpoints
 * take a structured request from GetPostData<T>() instead of method parameters. SendCodeMsg has
 * logic of its own: it builds a four-digit code from a cryptographic random source, stores it
 * through bll, and only then sends it by SMS.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Web.Http;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.MODEL.Vip;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.BLL;
using JalviNo.eShop.PosModel.common;
using SJ.EYBaby.Rtm.Api;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Dtm.Api;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Entity.Vip;
using JalviNo.CalteNo.Common;
using Configuration = System.Configuration.Configuration;
using t_rm_vip_stored_package = EVMETOR.ISHOP4.WEBSERVICE.Model.t_rm_vip_stored_package;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    public partial class POSController : POSControllerBase
    {
        #region 孕婴童相关

        /// <summary>
        /// 获取孕婴童会员宝宝信息
        /// </summary>
        /// <param name="vipCardId"></param>
        /// <returns>宝宝集合</returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetMombabySpecInfoList(string vipCardId)
        {
            // bll may return null. In that case the list is replaced by an empty one, so a card
            // with no baby records still serializes as an empty list rather than as null.
            var mombabys = bll.GetMombabySpecInfoList(vipCardId);
            if (mombabys == null)
                mombabys = new List<t_rm_vip_info_spec_mombaby>();
            string strReturn = serizer.Serialize(mombabys);
            return strReturn;
        }

        /// <summary>
        /// 更新孕婴童会员疾控匹配状态
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public bool UpdateComFlag(string cardId, string branchNo)
        {
            return bll.UpdateComFlag(cardId, branchNo);
        }

        /// <summary>
        /// 更新VIP手机号
        /// </summary>
        /// <param name="flownostr"></param>
        /// <param name="mobile"></param>
        /// <param name="card_id"></param>
        /// <returns></returns>
        [HttpPost]
        public bool UpdateVipMobile(string flownostr, string mobile, string card_id)
        {
            return bll.UpdateVipMobile(flownostr, mobile, card_id);
        }

        /// <summary>
        /// 更新VIP信息测录
        /// </summary>
        /// <param name="card_id"></param>
        /// <param name="card_no"></param>
        /// <param name="cust_name"></param>
        /// <param name="cust_tel"></param>
        /// <returns></returns>
        [HttpPost]
        public bool UpdateJCVip(string card_id, string card_no, string cust_name, string cust_tel)
        {
            // branch_no is not a method parameter here. It is read from GetPostData<string>() and
            // passed to bll as the fifth argument, after the four card and customer values.
            var branch_no = GetPostData<string>();
            return bll.UpdateJCVip(card_id, card_no, cust_name, cust_tel, branch_no);
        }

        #endregion

        /// <summary>
        /// Checks a mobile number and code pair through bll. This is the counterpart of
        /// SendCodeMsg, which stores each code with bll.InsertMsgCode before sending it.
        /// </summary>
        [HttpPost]
        public bool CheckCodeMsg(string mobile, string code)
        {
            return bll.CheckCodeMsg(mobile, code);
        }

        [HttpPost]
        public string SendCodeMsg(string mobile)
        {
            //获取短信配置
            string sp = GetSystemValue("mess_supplier", "");
            // The SMS account settings are read as system values with an empty default. user, pass
            // and ref_ are the values handed to SmsHelper.SendMessage below.
            string user = GetSystemValue("link_net_user", "");
            string pass = GetSystemValue("link_net_pass", "");
            string ref_ = GetSystemValue("link_net_ref", "");

            //获取4位验证码
            string codeMsg = "";
            // The random generator is disposed when the block ends, after all four digits have
            // been drawn.
            using (var rd = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                // Each digit comes from NextDigit, so each is 0-9 with equal odds. For example,
                // drawing 3, 0, 7, 1 gives the code "3071".
                int guid1 = NextDigit(rd);
                int guid2 = NextDigit(rd);
                int guid3 = NextDigit(rd);
                int guid4 = NextDigit(rd);
                int[] jj = new int[] {guid1, guid2, guid3, guid4};
                for (int i = 0; i < jj.Length; i++)
                {
                    // Appending ints to a string keeps leading zeros, so the code always has four
                    // characters. For example, 0, 4, 2, 9 becomes "0429", not 429.
                    codeMsg += jj[i];
                }
            }

            SmsHelper sms = new SmsHelper();
            //插入短信验证码表
            if (bll.InsertMsgCode(mobile, codeMsg))
            {

                // The SMS is sent only after bll.InsertMsgCode returns true, and SendMessage's
                // string is returned as is. If the insert fails, no SMS goes out and a fixed
                // message string is returned instead.
                return sms.SendMessage(ref_, user, pass, mobile, codeMsg);
            }
            else
                return "更新验证码异常";
        }

        /// <summary>
        /// Returns a uniform digit 0-9 by rejection sampling. Bytes 250-255 are drawn again,
        /// leaving 0-249, which is 25 byte values per digit. Without the loop, 256 % 10 leaves six
        /// extra values and digits 0-5 would come up slightly more often. Example: byte 137 gives
        /// 7, while byte 253 is discarded and a new byte is drawn.
        /// </summary>
        private static int NextDigit(System.Security.Cryptography.RandomNumberGenerator rng)
        {
            byte[] buffer = new byte[1];
            do
            {
                rng.GetBytes(buffer);
            } while (buffer[0] >= 250);
            return buffer[0] % 10;
        }

        [HttpPost]
        public JalviNo.CalteNo.Application.Core.Result<string> GetCodeMsg(string mobile)
        {
            // bll's Result<string> for the mobile number is returned unchanged; no code is
            // generated or checked here.
            return bll.GetCodeMsg(mobile);
        }


        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string getZJMCode(string strchar)
        {
            // strchar is passed to bll and bll's string is returned unchanged.
            return bll.getZJMCode(strchar);
        }

        /// <summary>
        /// 获取单张VIP卡的复购标志
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetOneVipComflag(string cardId)
        {
            return bll.GetOneVipComflag(cardId);
        }

        /// <summary>
        /// 根据卡ID得到某会员卡
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool CheckVipCardId(string cardId)
        {
            // The bool from bll is returned as the endpoint's answer for the card id.
            return bll.CheckVipCardId(cardId);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public bool CheckSaleManIsValid(string saleId, string branchNo)
        {
            // saleId and branchNo go to bll together, so the check is made against the given
            // branch.
            return bll.CheckSaleManIsValid(saleId, branchNo);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public bool UpdateVipSaleID(string sale_id, string card_id)
        {
            return bll.UpdateVipSaleID(sale_id, card_id);
        }

        /// <summary>
        /// 获取为会员充值的密码
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetSysCardPwd()
        {
            return bll.GetSysCardPwd();
        }

        /// <summary>
        /// 获取所有VIP用户
        /// </summary>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetSingleAllVipCardOnlyFaceId(string faceId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no, bool iswx)
        {
            // dt falls back to an empty DataTable when bll returns null. This way the converter
            // always gets a table and the client gets an empty result rather than null.
            var dt = bll.GetSingleAllVipCardOnlyFaceId(faceId, isManageByArea, vipFlag, vipAccDctType, branch_no, iswx);
            if (dt == null)
                dt = new DataTable();
            // The name is set on both the real and the fallback table, so the client sees the same
            // table name either way.
            dt.TableName = "GetSingleAllVipCardOnlyFaceId";

            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// 设置VIP默认门店
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public bool SetVipDefaultInBranch()
        {
            // The method takes no parameters of its own; the request body is read as a
            // t_rm_vip_setup and handed whole to bll.
            var param = this.GetPostData<t_rm_vip_setup>();
            var retVal = bll.SetVipDefaultInBranch(param);
            return retVal;
        }

        /// <summary>
        /// 根据指定的条码、会员信息获取相关品的信息
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetVipGoodsByItemNoAndCardId(string cardId)
        {
            // Item numbers come from the request body as a string array, while cardId comes from
            // the method parameter.
            var itemNoes = this.GetPostData<string[]>();
            System.Data.DataTable dt = bll.GetVipGoodsByItemNoAndCardId(itemNoes, cardId);
            if (dt == null)
                dt = new System.Data.DataTable();
            dt.TableName = "GetVipGoodsByItemNoAndCardId";

            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// 根据指定的条码、会员信息获取相关品的信息
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetVipGoodsByFlowIdAndCardId(string cardId)
        {
            // The body is read as a decimal[] and passed with cardId to bll. It uses the same null
            // fallback and naming steps as GetVipGoodsByItemNoAndCardId.
            var itemNoes = this.GetPostData<decimal[]>();
            var dt = bll.GetVipGoodsByFlowIdAndCardId(itemNoes, cardId);
            if (dt == null)
                dt = new DataTable();
            dt.TableName = "GetVipGoodsByFlowIdAndCardId";

            return DataTableConvertor.ToBinaryString(dt);
        }


        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public JalviNo.CalteNo.Application.Core.Result<decimal> GetThFlownoAcc(string flowNo)
        {
            return bll.GetThFlownoAcc(flowNo);
        }


        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetReturnSaleFlow(string branchNo, string flowNo, string itemNo)
        {
            var dt = bll.GetReturnSaleFlow(branchNo, flowNo, itemNo);
            if (dt == null)
                dt = new DataTable();
            // This table is named t_rm_saleflow, unlike most tables in this file, which carry the
            // endpoint's name.
            dt.TableName = "t_rm_saleflow";

            return DataTableConvertor.ToBinaryString(dt);
        }


        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string IsJCSheetNO(string branchNo,string billNo )
        {
           
            var dt = bll.IsJCSheetNO(branchNo, billNo);
            if (dt == null)
                dt = new DataTable();
            // IsJCSheetNO and IsJCSheetNOBySheetNo both name their tables GetJCSheetNO and differ
            // only in the bll method they call.
            dt.TableName = "GetJCSheetNO";

            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string IsJCSheetNOBySheetNo(string branchNo, string billNo)
        {

            var dt = bll.IsJCSheetNOBySheetNo(branchNo, billNo);
            if (dt == null)
                dt = new DataTable();
            dt.TableName = "GetJCSheetNO";

            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetReturnPay(string branchNo, string billNo)
        {
            // trade_ver is true only when the TradeVersions system value equals "A". With the
            // default "1", or any other value, it is false. The flag is passed to bll.GetReturnPay
            // as its third argument.
            bool trade_ver = _sysSetSrv.GetSystemValByVarId("TradeVersions", "1", true) == "A";
            var dt = bll.GetReturnPay(branchNo, billNo, trade_ver);
            if (dt == null)
                dt = new DataTable();
            dt.TableName = "GetReturnPay";

            return DataTableConvertor.ToBinaryString(dt);
        }


        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Prc)]
        public bool CanalGiftTempNo(string flowNo)
        {
            // flowNo is passed to bll and the bool it returns is the endpoint's result.
            return bll.CanalGiftTempNo(flowNo);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public string GetSaleFlowGatherWeb(string branchNo, string billNo)
        {
            var dt = bll.GetSaleFlowGatherWeb(branchNo, billNo);
            if (dt == null)
                dt = new DataTable();
            dt.TableName = "GetSaleFlowGatherWeb";

            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public decimal GetSaleFlowByAmount(string flowNo)
        {
            // Returns bll's decimal for the flow number directly, with no table conversion.
            return bll.GetSaleFlowByAmount(flowNo);
        }


        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetListRetSaleFlow(string storeNo, string flowNo)
        {
            // The table is named GetListSaleFlow, the same name GetSaleReturnList uses below.
            var dt = bll.GetListRetSaleFlow(storeNo, flowNo);
            dt.TableName = "GetListSaleFlow";

            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetSaleReturnList(string storeNo, string flowNo)
        {
            var dt = bll.GetSaleReturnList(storeNo, flowNo);
            dt.TableName = "GetListSaleFlow";

            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public DataTable GetSaleList(string storeNo, string flowNo)
        {
            try
            {
                // Unlike the endpoints around it, this returns the DataTable object itself rather
                // than a converted string. Its serialization is left to the Web API response
                // formatter.
                var dt = bll.GetSaleList(storeNo, flowNo);
                dt.TableName = "GetSaleList";
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.PAY)]
        public DataTable GetReturnList(string storeNo, string flowNo)
        {
            try
            {
                // Same shape as GetSaleList, but calls bll.GetReturnList and names the table
                // GetReturnList.
                var dt = bll.GetReturnList(storeNo, flowNo);
                dt.TableName = "GetReturnList";
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetListJCSaleFlow(string storeNo, string flowNo)
        {
            var dt = bll.GetListJCSaleFlow(storeNo, flowNo);
            dt.TableName = "GetListJCSaleFlow";

            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetListJCSaleFlowNoNLimitBranchNo(string flowNo)
        {
            var dt = bll.GetListJCSaleFlowNoNLimitBranchNo(flowNo);
            dt.TableName = "GetListJCSaleFlowNoNLimitBranchNo";

            return DataTableConvertor.ToBinaryString(dt);
        }


        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetJCData(string flowNo)
        {
            var dt = bll.GetJCData(flowNo);
            dt.TableName = "GetJCData";

            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetSaleFlowByState(string flowNo, int state)
        {

            try
            {
                // The bll result goes to DataSetConvertor rather than DataTableConvertor. Any
                // exception from bll or the conversion is logged and becomes an empty string, so
                // callers get "" instead of an error response.
                var fromXml = bll.GetSaleFlowByState(flowNo, state);
                return DataSetConvertor.ToBinaryString(fromXml);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return string.Empty;
            }
        }


        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetYJCGoods(string flowNo)
        {
            var dt = bll.GetYJCGoods(flowNo);
            dt.TableName = "GetYJCGoods";

            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetYJCCHGoods(string flowNo)
        {
            var dt = bll.GetYJCCHGoods(flowNo);
            dt.TableName = "GetYJCCHGoods";

            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetVipInfoJC(string ids, string nos)
        {
            // A null table from bll is returned as null rather than as an empty table, unlike
            // GetSaleFlowGatherWeb and the similar endpoints above.
            var dt = bll.GetVipInfoJC(ids, nos);
            if (dt == null)
            {
                return null;
            }
            dt.TableName = "GetVipInfoJC";
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetSingleVipCardJC(string cardId)
        {
            // Handles null the same way as GetVipInfoJC: a null from bll is returned as null,
            // before any name is set.
            var dt = bll.GetSingleVipCardJC(cardId);
            if (dt == null)
            {
                return null;
            }
            dt.TableName = "GetSingleVipCardJC";

            
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public string GetPrintJC(string storeNo, string flowNo)
        {
            var dt = bll.GetPrintJC(storeNo, flowNo);
            dt.TableName = "GetPrintJC";

            return DataTableConvertor.ToBinaryString(dt);
        }


        #region 新邮件

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public bool CheckNewMailMsg(string branchNo, string msgOper)
        {
            // Returns bll's bool for the branch and message operator.
            return bll.CheckNewMailMsg(branchNo, msgOper);
        }
		#endregion

        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public int NewCheckNewMailMsg(string branchNo, string msgOper)
        {
            // Takes the same arguments as CheckNewMailMsg, but bll returns an int instead of a
            // bool.
            return bll.NewCheckNewMailMsg(branchNo, msgOper);
        }


        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sys)]
        public string GetMailMsgInfo(string branchNo, string msgOper)
        {
            // Falls back to an empty table when bll returns null, so the mail message list always
            // converts.
            var dt = bll.GetMailMsgInfo(branchNo, msgOper);
            if (dt == null)
                dt = new DataTable();
            dt.TableName = "GetMailMsgInfo";

            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool ExistsRecPayDebt(string sheetNo)
        {
            var flag = bll.ExistsRecPayDebt(sheetNo);
            return flag;
        }


        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string VipFundsQuery()
        {
            // The query request comes from the body as a VipFundsQueryRequest.
            var param = this.GetPostData<VipFundsQueryRequest>();
            var dt = bll.VipFundsQuery(param);
            // Only a non-null table is named. A null from bll is passed to ToBinaryString as is,
            // and the same pattern recurs in GetRecPayFlow, GetJiCiPackageBought and
            // GetJiCiPackageItems.
            if (dt != null)
            {
                dt.TableName = "VipFundsQuery";
            }
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetRecPayFlow(string branchNo, string cardId)
        {
            var dt = bll.GetRecPayFlow(branchNo, cardId);
            if (dt != null)
            {
                dt.TableName = "GetRecPayFlow";
            }
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool DoVipSettleAccounts()
        {
            // The body carries a master record, its detail rows and a DataTable in one
            // MasterDetailsDatatableResultDto. The three parts are unpacked and passed to bll in
            // that order.
            var param = this.GetPostData<MasterDetailsDatatableResultDto<t_vip_recpay_master, t_vip_recpay_detail>>();
            var master = param.master;
            var details = param.details;
            var dt = param.dt;
            var retVal = bll.DoVipSettleAccounts(master, details, dt);
            return retVal;
        }

        #region 计次卡服务

        /// <summary>
        /// 获取会员持有的计次卡列表
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiCiPackageBought(string branchNo, string cardId)
        {
            // branchNo and cardId both go to bll, so the list is scoped to one card at one branch.
            var dt = bll.GetJiCiPackageBought(branchNo, cardId);
            if (dt != null)
            {
                dt.TableName = "GetJiCiPackageBought";
            }
            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// 获取会员可转入的计次卡列表(将已购的单一项目的计次卡转入另外的计次卡)
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiCiPackageUpgradable(string branchNo, string sheetNo, decimal minMoney)
        {
            // bll returns a DataSet here, so DataSetConvertor is used and no table name is set.
            // minMoney is passed through unchanged.
            var ds = bll.GetJiCiPackageUpgradable(branchNo, sheetNo, minMoney);
            return DataSetConvertor.ToBinaryString(ds);
        }

        /// <summary>
        /// 获取计次卡内容
        /// </summary>
        /// <param name="package_no"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiCiPackageItems(string package_no, string stockNo)
        {
            var dt = bll.GetJiCiPackageItems(package_no, stockNo);
            if (dt != null)
            {
                dt.TableName = "GetJiCiPackageItems";
            }
            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// 计次卡转账
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool JiCiPackageUpgrade()
        {
            // JiCiPackageUpgrade and JiCiPackageTransferYs read the same JiCiPackageUpgradeRequest
            // body and differ only in the bll method they call.
            var param = this.GetPostData<JiCiPackageUpgradeRequest>();
            var retVal = bll.JiCiPackageUpgrade(param);
            return retVal;
        }

        /// <summary>
        /// 计次卡转账
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool JiCiPackageTransferYs()
        {
            var param = this.GetPostData<JiCiPackageUpgradeRequest>();
            var retVal = bll.JiCiPackageTransferYs(param);
            return retVal;
        }

        /// <summary>
        /// 计次卡转让业务中,当前会员草稿单信息
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiCiPackageTFPlanList(string branchNo)
        {
            // Returns a DataSet converted as a whole, with no table naming, like the other DataSet
            // endpoints here.
            var ds = bll.GetJiCiPackageTFPlanList(branchNo);
            return DataSetConvertor.ToBinaryString(ds);
        }

        /// <summary>
        /// 获取计次卡转让草稿信息
        /// </summary>
        /// <param name="planNo"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiCiPackageDetailBy(string planNo, string ids, string stockNo)
        {
            // planNo, ids and stockNo are passed to bll in that order, and the resulting DataSet
            // is converted unchanged.
            var ds = bll.GetJiCiPackageDetailBy(planNo, ids, stockNo);
            return DataSetConvertor.ToBinaryString(ds);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetJiCiPackageDetailBySheetNo(string sheetNo, string stockNo)
        {
            var ds = bll.GetJiCiPackageDetailBySheetNo(sheetNo, stockNo);
            return DataSetConvertor.ToBinaryString(ds);
        }

        /// <summary>
        /// 删除计次卡购买单
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public int DelJiCiPackageSheet(string sheetNo)
        {
            // Returns bll's int for the sheet as is.
            return bll.DelJiCiPackageSheet(sheetNo);
        }

        /// <summary>
        /// 审批计次卡购买单
        /// </summary>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public int ApproveJiCiPackageSheet()
        {
            // The approve request comes from the body as an ApproveJiCiPackageSheetRequest, and
            // bll's int result is returned unchanged.
            var param = this.GetPostData<ApproveJiCiPackageSheetRequest>();
            var retVal = bll.ApproveJiCiPackageSheet(param);
            return retVal;
        }

        /// <summary>
        /// 更新计次卡购买单
        /// </summary>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public int UpdateJiCiPackageSheet()
        {
            // t_rm_vip_stored_package here is the EVMETOR.ISHOP4.WEBSERVICE.Model type, chosen by
            // the using alias at the top of the file.
            var param = this.GetPostData<t_rm_vip_stored_package>();
            return bll.UpdateJiCiPackageSheet(param);
        }

        /// <summary>
        /// 添加计次卡购买单
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string AddJiCiPackageSheet()
        {
            // Reads the same aliased t_rm_vip_stored_package body as UpdateJiCiPackageSheet, but
            // returns bll's string instead of an int.
            var param = this.GetPostData<t_rm_vip_stored_package>();
            return bll.AddJiCiPackageSheet(param);
        }

        /// <summary>
        /// 获取计次卡购买单
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <param name="telNo"></param>
        /// <param name="custNo"></param>
        /// <param name="approveFlag"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetJiCiPackageSheetList(string sheetNo, string telNo, string custNo, int approveFlag, string branchNo)
        {

            // A null from bll makes the endpoint return null. Otherwise the table is named
            // SheetMaster, a name also used by GetJiCiPackageTransferList and GetJiCiPackageType.
            var dt = bll.GetJiCiPackageSheetList(sheetNo, telNo, custNo, approveFlag, branchNo);
            if (dt == null)
                return null;
            dt.TableName = "SheetMaster";

            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// 获取计次卡购买单
        /// </summary>
        /// <param name="custNo"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetJiCiPackageTransferList(string custNo, string branchNo)
        {

            // Same null handling and SheetMaster name as GetJiCiPackageSheetList, filtered by
            // custNo and branchNo.
            var dt = bll.GetJiCiPackageTransferList(custNo, branchNo);
            if (dt == null)
                return null;
            dt.TableName = "SheetMaster";

            return DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// 获取计次卡类型 可用
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetJiCiPackageType()
        {
            DataTable dt = null;

            // This endpoint takes no arguments. bll's table replaces the initial null and is named
            // SheetMaster like the two sheet lists above.
            dt = bll.GetJiCiPackageType();
            dt.TableName = "SheetMaster";

            return DataTableConvertor.ToBinaryString(dt);
        }

        #endregion 计次卡服务
    }

}
