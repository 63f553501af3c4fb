/*
 * Exposes HTTP POST endpoints for a point-of-sale tools client by forwarding each call to the
 * business-logic object bll, which is inherited from POSControllerBase since this class does not
 * declare it. Lookups that yield a DataTable are sent back as the string produced by
 * DataTableConvertor.ToBinaryString, while checks and calculations return their bool, string or
 * decimal result as is. The member and item records to save are read from the request with
 * GetPostData<T> instead of being bound as parameters. The controller keeps no state of its own
 * between calls, and GetSheetNo is the one action that calls a static CommonBLL method instead of
 * bll.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.common;
using EVMETOR.ISHOP4.WEBSERVICE;
using System.Data;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;


namespace JalviNo.CalteNo.WebApi.Rtm
{
    public class ToolsController : POSControllerBase
    {
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetSystemData()
        {
            // The client gets the table only in the string form that
            // DataTableConvertor.ToBinaryString produces, not as JSON rows, and every other
            // table-returning action here follows the same pattern.
            DataTable dt = bll.GetSystemData();
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetItemCls()
        {
            DataTable dt = bll.GetItemCls();
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetItemBrand()
        {
            DataTable dt = bll.GetItemBrand();
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipType()
        {
            DataTable dt = bll.GetVipType();
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipInfoByType(string cardType, string maxId, string minId, string keyWord)
        {
            // All four filters, including the two id bounds, arrive as strings and are passed on
            // without any checks, so bll decides what an empty or missing bound means.
            DataTable dt = bll.GetVipInfoByType(cardType, maxId, minId, keyWord);
            return DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetVipInfoByCardID(string cardId)
        {
            DataTable dt = bll.GetVipInfoByCardID(cardId);
            return DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public ResponseDto<string> SaveMoneyNew(decimal saveMoney, decimal realAmt, string payType, decimal sendAcc, string branchNo, string operId, decimal sendCnt,decimal sendAmt)
        {
            var responseDto = new ResponseDto<string>();
            // Only the member record comes through GetPostData, while the amounts and ids are
            // simple-typed parameters, which Web API binds from the URI by default.
            t_rm_vip_info t_rm_VIP_INFO = this.GetPostData<t_rm_vip_info>();
            string funcNo = string.Empty;
            string maxId = string.Empty;
            // The two out arguments sit between operId and sendCnt in bll.SaveMoney's order, so
            // the arguments must be placed carefully when that signature changes; success is
            // exactly bll's boolean result.
            responseDto.success = bll.SaveMoney(t_rm_VIP_INFO, saveMoney, realAmt, payType, sendAcc, branchNo, operId, out maxId, out funcNo,sendCnt,sendAmt);
            // funcNo is copied into Result whether or not the save succeeded, and it is the only
            // output of SaveMoney that reaches the client.
            responseDto.Result = funcNo;
            return responseDto;
        }
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetOneVipComflag(string cardID)
        {
            return bll.GetOneVipComflag(cardID);
        }
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public bool UpdateComFlag(string cardID)
        {
            return bll.UpdateComFlag(cardID);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public bool ExistItemNo(string itemNo)
        {
            // This check and the two below it return bll's answer directly, with no trimming or
            // null handling of the argument here.
            return bll.ExistItemNo(itemNo);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public bool ExistItemName(string itemName)
        {
            return bll.ExistItemName(itemName);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public bool ExistBarCode(string barCode)
        {
            return bll.ExistBarCode(barCode);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.ITEM)]
        public bool InsertItemInfo()
        {
            // The action has no parameters, so the whole item record must come from the posted
            // data, and its bool result reports whether bll inserted it.
            t_bd_item_info itemInfo = this.GetPostData<t_bd_item_info>();
            return bll.InsertItem(itemInfo);
        }
        [Trace(TraceLevel = TraceLevel.ITEM)]
        [HttpPost]
        public bool UpdateItemInfo()
        {
            t_bd_item_info itemInfo = this.GetPostData<t_bd_item_info>();
            // Reads the item the same way as InsertItemInfo but hands it to bll.UpdateItem.
            return bll.UpdateItem(itemInfo);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetNormalCounterByStatus(string strStatus, string strType)
        {

            return DataTableConvertor.ToBinaryString(bll.GetNormalCounterByStatus(strStatus, strType));
        }
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetItemSeason()
        {
            // The argument is fixed to an empty string, so callers cannot pass their own value for
            // it; GetItemMater below does the same.
            return DataTableConvertor.ToBinaryString(bll.GetItemSeason(""));
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetItemMater()
        {
            return DataTableConvertor.ToBinaryString(bll.GetItemMater(""));
        }
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetColorGroup()
        {
            return DataTableConvertor.ToBinaryString(bll.GetColorGroup());
        }
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetColorGroupDetail(string colorGroup)
        {
            // The second argument to bll is fixed to an empty string, so only the colour group is
            // caller-controlled; GetSizeGroupDetail does the same.
            return DataTableConvertor.ToBinaryString(bll.GetColorGroupDetail(colorGroup, ""));
        }
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetSizeGroup()
        {
            return DataTableConvertor.ToBinaryString(bll.GetSizeGroup());
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string Getlining()
        {
            return DataTableConvertor.ToBinaryString(bll.Getlining());
        }
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetSizeGroupDetail(string sizeGroup)
        {
            return DataTableConvertor.ToBinaryString(bll.GetSizeGroupDetail(sizeGroup, ""));
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetZJMCode(string strChar)
        {
            // Returns bll's string unchanged instead of a serialized table.
            return bll.getZJMCode(strChar);
        }

        [HttpPost]
        public string GetCashierInfo(string operId)
        {
            // Unlike the actions around it, this one carries no Trace attribute, and its second
            // bll argument is fixed to an empty string.
            return DataTableConvertor.ToBinaryString(bll.GetCashierInfo(operId, ""));
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetBranchByOperId(string operId)
        {
            return DataTableConvertor.ToBinaryString(bll.GetBranchByOperId(operId));
        }

        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetGrantByOperId(string operId)
        {
            return DataTableConvertor.ToBinaryString(bll.GetGrantByOperId(operId));
        }
        [Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public bool IsAreaRoleByOperId(string operId)
        {
            return bll.IsAreaRoleByOperId(operId);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public decimal GetSendAmt(decimal storeMoney, string branchNo, string cardId, string cardType)
        {
            // The decimal is computed entirely in bll from the stored amount, branch, card and
            // card type.
            return bll.GetSendAmt(storeMoney, branchNo, cardId, cardType);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public decimal GetRechargeSentAcc(decimal rechareAmt, decimal sendAmt, string branchNo)
        {
            // This action and the next two take the same three inputs and differ only in which bll
            // calculation they call.
            return bll.GetRechargeSentAcc(rechareAmt, sendAmt, branchNo);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public decimal GetRechargeSentAccType(decimal rechareAmt, decimal sendAmt, string branchNo)
        {
            return bll.GetRechargeSentAccType(rechareAmt, sendAmt, branchNo);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public decimal GetRechargeSendCnt(decimal rechareAmt, decimal sendAmt, string branchNo)

        {
            return bll.GetRechargeSendCnt(rechareAmt, sendAmt, branchNo);
        }

        /// <summary>
        /// 根据店号和类型获取单号
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public string GetSheetNo(string sheetType, string branchNo)
        {
            // Uses the static CommonBLL.GetSheetNo instead of bll, so nothing from the controller
            // instance is involved.
            return EVMETOR.ISHOP4.BLL.CommonBLL.GetSheetNo(sheetType, branchNo);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetVipTypeDiscountByCardNo(string cardType, string nowAccNum, string accNum, string vipAccDctType)
        {
            // All four inputs, the accumulated amounts included, are passed on as strings without
            // conversion.
            return DataTableConvertor.ToBinaryString(bll.GetVipTypeDiscountByCardNo(cardType, nowAccNum, accNum, vipAccDctType));
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetVipInfoByCardNo(string cardNo)
        {
            // Calls bll.GetVipInfoByCardNoByTools, a different method from the one
            // GetVipInfoByCardID uses.
            return DataTableConvertor.ToBinaryString(bll.GetVipInfoByCardNoByTools(cardNo));
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string AutoItemNo(string supSet, string clsNo, string autoFlg)
        {
            // The three-argument form of bll.AutoItemNo; AutoItemNoNew below calls the
            // five-argument form with a supplier number and newAutoFunc added.
            return bll.AutoItemNo(supSet, clsNo, autoFlg);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string AutoItemNoNew(string supSet, string clsNo, string autoFlg, string supNo ,string newAutoFunc)
        {
            return bll.AutoItemNo(supSet, clsNo, autoFlg,supNo,  newAutoFunc);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetLeaguerTypeItemList(string typeNo)
        {
            return DataTableConvertor.ToBinaryString(bll.GetLeaguerTypeItemList(typeNo));
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetSupSaleWay(string supcustNo)
        {
            // Returns bll's string directly instead of a table.
            return bll.GetSupSaleWay(supcustNo);
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetSupCustInfoByID(string supcustNo)
        {
            return DataTableConvertor.ToBinaryString(bll.GetSupCustInfoByID(supcustNo));
        }
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetItemClsByID(string itemCls)
        {
            return DataTableConvertor.ToBinaryString(bll.GetItemClsByID(itemCls));
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetBrandByID(string itemBrand)
        {
            return DataTableConvertor.ToBinaryString(bll.GetItemBrandByID(itemBrand));
        }
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetPaymentInfo(string strWhere)
        {
            // strWhere is forwarded to bll exactly as received.
            return DataTableConvertor.ToBinaryString(bll.GetPaymentInfo(strWhere));
        }
    }
}
