/*
 * Exposes HTTP POST endpoints for point-of-sale clients: appointments, online prizes and lottery,
 * special savings, item and stored-value name lookups, room reservations, VIP plus plans and item
 * stock. Each action reads query parameters or a posted body through the inherited GetPostData,
 * then hands them to a business object. That object is either a fresh VipAppointmentBll,
 * RMVipInfoBll or OperAppService created per call, or the shared inherited bll. DataTable and
 * DataSet results are usually given a TableName and turned into strings with DataTableConvertor or
 * DataSetConvertor.ToBinaryString; other results go through the inherited serizer, JsonConvert or
 * the framework's own serialization of a returned DTO.
 */
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.common;
using JalviNo.CalteNo.Application.Bas;
using JalviNo.CalteNo.Application.Vip;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using JalviNo.CalteNo.WebApi.Common.Utility;
using EVMETOR.ISHOP4.BLL;
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.WEBSERVICE.BLL;
using JalviNo.CalteNo.Application.Adm;
using Newtonsoft.Json;
using EVMETOR.ISHOP4.WEBSERVICE.Model.Stock;
using EVMETOR.ISHOP4.WEBSERVICE.Model.WOrder;
using JalviNo.CalteNo.Application.WeiXin;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.Rtm
{
	public partial class POSController : POSControllerBase
	{
		#region 令点

		/// <summary>
		/// Looks up appointments for the given vGuid on a per-call VipAppointmentBll and returns
		/// the result already serialized to a string by the controller's serizer, rather than as a
		/// typed object.
		/// </summary>
		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public string GetAppointment(string vGuid)
		{
			var ws = new VipAppointmentBll();
			try
			{
				var result = ws.GetAppointment(vGuid);
				return this.serizer.Serialize(result);

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ws = null;
			}
		}

		/// <summary>
		/// Reads a VipAppointmentDto from the posted body; the BLL's return value and its out
		/// message are wrapped in a generic ResponseDto that is serialized to a string, unlike the
		/// sibling appointment actions which return a plain ResponseDto.
		/// </summary>
		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public string AddAppointment()
		{
			var post = this.GetPostData<JalviNo.CalteNo.Application.Vip.VipAppointmentDto>();
			var result = new ResponseDto<VipAppointmentDto>();

			var message = string.Empty;
			var ws = new VipAppointmentBll();
			try
			{
				// The out message is copied into the response whatever the result, so the client
				// receives the BLL's text on success and on failure alike.
				result.Result = ws.AddAppointment(post, out message);
				result.message = message;

				return this.serizer.Serialize(result);

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ws = null;
			}
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public ResponseDto DeleteAppointments()
		{
			// The body is a list of strings handed unchanged to the BLL; the client gets its
			// success flag and message back.
			var post = this.GetPostData<List<string>>();
			var result = new ResponseDto();

			var message = string.Empty;
			var ws = new VipAppointmentBll();
			try
			{
				result.success = ws.DeleteAppointments(post, out message);
				result.message = message;
				return result;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ws = null;
			}
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public ResponseDto UpdateAppointment()
		{
			// Same shape as ConfirmAppointment, CancelAppointment and ActiveAppointment: posted
			// VipAppointmentDto in, BLL boolean to success and out message to message.
			var post = this.GetPostData<JalviNo.CalteNo.Application.Vip.VipAppointmentDto>();
			var result = new ResponseDto();

			var message = string.Empty;
			var ws = new VipAppointmentBll();
			try
			{
				result.success = ws.UpdateAppointment(post, out message);
				result.message = message;

				return result;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ws = null;
			}
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public ResponseDto ConfirmAppointment()
		{
			// Confirmation reuses the full VipAppointmentDto body, so the client must post the
			// whole appointment, not only its key.
			var post = this.GetPostData<JalviNo.CalteNo.Application.Vip.VipAppointmentDto>();
			var result = new ResponseDto();

			var message = string.Empty;
			var ws = new VipAppointmentBll();
			try
			{
				result.success = ws.ConfirmAppointment(post, out message);
				result.message = message;

				return result;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ws = null;
			}
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public ResponseDto CancelAppointment()
		{
			// Cancellation follows the same posted-DTO, success-plus-message pattern as update and
			// confirm.
			var post = this.GetPostData<JalviNo.CalteNo.Application.Vip.VipAppointmentDto>();
			var result = new ResponseDto();

			var message = string.Empty;
			var ws = new VipAppointmentBll();
			try
			{
				result.success = ws.CancelAppointment(post, out message);
				result.message = message;

				return result;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ws = null;
			}
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public ResponseDto ActiveAppointment()
		{
			// Activation follows the same posted-DTO, success-plus-message pattern as update and
			// confirm.
			var post = this.GetPostData<JalviNo.CalteNo.Application.Vip.VipAppointmentDto>();
			var result = new ResponseDto();

			var message = string.Empty;
			var ws = new VipAppointmentBll();
			try
			{
				result.success = ws.ActiveAppointment(post, out message);
				result.message = message;
				return result;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ws = null;
			}
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public List<JalviNo.CalteNo.Application.Bas.TechnicianInfoDTO> GetTechnicianInfos(string technicianNo, string technicianName, string branchNo)
		{
			var ws = new VipAppointmentBll();
			try
			{
				// The list is returned directly and left to the framework's serializer, not
				// converted to a binary string.
				return ws.GetTechnicianInfos(technicianNo, technicianName, branchNo);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ws = null;
			}
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public string GetJcPlanList(string serverNo, string serverName, string branchNo)
		{
			var ws = new VipAppointmentBll();
			try
			{
				// The table is converted without setting a TableName, so it keeps whatever name
				// the BLL gave it.
				return DataTableConvertor.ToBinaryString(ws.GetJcPlanList(serverNo, serverName, branchNo));
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ws = null;
			}
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public OnlineRewardDTO GetOnlinePrizeList(string lastTimeStr)
		{
			// The time arrives as a string and is parsed by the inherited ParseDateTime before the
			// BLL query.
			var lastTime = this.ParseDateTime(lastTimeStr);
			var result = this.bll.GetOnlinePrizeList(lastTime);
			return result;
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public string GetDrawInfo()
		{
			DataSet dsStoredflow = null;
			// The whole DataSet, with all its tables, is converted to one string.
			dsStoredflow = this.bll.GetDrawInfo();
			return DataSetConvertor.ToBinaryString(dsStoredflow);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public string GetPayReward()
		{
			DataSet dsStoredflow = null;
			// Like GetDrawInfo, the whole DataSet returned by the BLL is converted to a single
			// string.
			dsStoredflow = this.bll.GetPayReward();
			return DataSetConvertor.ToBinaryString(dsStoredflow);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public QueryResponseDto<RptOnlinePrizeDTO> GetOnlinePrize(string startTime, string endTime, string mobile, string shopid)
		{
			QueryResponseDto<RptOnlinePrizeDTO> result = new QueryResponseDto<RptOnlinePrizeDTO>();
			// Start and end times are passed to the BLL as raw strings, unlike GetOnlinePrizeList
			// which parses its time first.
			var data = this.bll.GetOnlinePrize(startTime, endTime, mobile, shopid);
			result.Result = data;
			return result;
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public ResponseDto<bool> SavePrize(string shop_id)
		{
			ResponseDto<bool> result = new ResponseDto<bool>();
			// The prize rows come from the posted body, while the shop id comes from the query
			// string.
			var data = this.GetPostData<List<RptOnlinePrizeDTO>>();
			string errMsg = string.Empty;
			// errMsg starts empty and is passed by ref, so the BLL may overwrite it; it is
			// returned as the message next to the boolean result.
			bool flag = this.bll.SavePrize(shop_id, data, ref errMsg);
			result.message = errMsg;
			result.Result = flag;
			return result;
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.System)]
		public string GetLotteryHis(string startTime, string endTime, string cardNo, string branchNo)
		{
			DataTable dt = this.bll.GetLotteryHis(startTime, endTime, cardNo, branchNo);
			// TableName is set without a null check, so the BLL must return a table here; the same
			// holds for most actions below that name their table.
			dt.TableName = "LotteryHis";
			return DataTableConvertor.ToBinaryString(dt);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public string OfflineGetBossShopInfo(string LockKey, string BranchNo, bool IsDemo)
		{
			var service = new OperAppService();
			// The second argument is fixed to true for this offline lookup.
			var dto = service.GetBoss3QcodeUrl(LockKey, true, BranchNo, IsDemo);
			// A null message is replaced with an empty string, so the JSON always carries
			// "message": "" rather than null.
			if (dto.message == null)
			{
				dto.message = "";
			}
			return JsonConvert.SerializeObject(dto);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public bool OLScoreUpdateStock(bool isSend, string branchNo, string card_id, string operId, decimal adAcc)
		{
			// The stock rows arrive as a posted DataTable; the card, operator and amount come from
			// the query string.
			DataTable dataTable = this.GetPostData<DataTable>();
			return this.bll.OLScoreUpdateStock(dataTable, isSend, branchNo, card_id, operId, adAcc);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public string OLScoreItembarcode(string oLScoreFlowNo, string item_no)
		{
			DataTable dataTable = null;
			// Rows for one flow number and item are named "OLScoreItembarcode" before conversion.
			dataTable = this.bll.OLScoreItembarcode(oLScoreFlowNo, item_no);
			dataTable.TableName = "OLScoreItembarcode";
			return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dataTable);
		}

		/// <summary>
		/// 惊喜夺宝：更新未开奖记录
		/// </summary>
		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.WOrder)]
		public bool UpdateLotteryLoss()
		{
			// The body is a list of indent numbers; the BLL is always called with true for its
			// second argument here.
			var indentNos = this.GetPostData<List<string>>();
			return this.bll.UpdateLotteryLoss(indentNos, true);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.PAY)]
		public DataTable GetReturnSrcFlowPayList(string storeNo, string flowNo)
		{
			try
			{
				// Unlike most actions, the named DataTable is returned as is and serialized by the
				// framework, not converted to a binary string.
				DataTable dataTable = this.bll.GetReturnSrcFlowPayList(storeNo, flowNo);
				dataTable.TableName = "GetReturnSrcFlowPayList";
				return dataTable;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetSpecSavList(string cardId, bool isPay, string server_no)
		{
			// The isPay flag and server number are passed through unchanged to filter the
			// special-savings list.
			DataTable dataTable = this.bll.GetSpecSavList(cardId, isPay,server_no);
			dataTable.TableName = "GetSpecSavList";
			return DataTableConvertor.ToBinaryString(dataTable);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetReversibleSavList(string cardId)
		{
			// Returns the card's reversible special-savings rows under the table name
			// "GetReversibleSavList".
			DataTable dataTable = this.bll.GetReversibleSavList(cardId);
			dataTable.TableName = "GetReversibleSavList";
			return DataTableConvertor.ToBinaryString(dataTable);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetSpecSav(decimal flowId)
		{
			// Shares the table name "GetSpecSavList" with GetSpecSavList, so both outputs carry
			// the same name.
			DataTable dataTable = this.bll.GetSpecSav(flowId);
			dataTable.TableName = "GetSpecSavList";
			return DataTableConvertor.ToBinaryString(dataTable);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetSpecSavByFlowNo()
		{
			// The flow number is taken from the posted body, not the query string.
			var flow_no = this.GetPostData<string>();
			DataTable dataTable = this.bll.GetSpecSavByFlowNo(flow_no);
			dataTable.TableName = "GetSpecSavList";
			return DataTableConvertor.ToBinaryString(dataTable);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetReturnSpecSavPayFlow(string flowNo)
		{
			// This one is named "GetReturnSpecSavList", while the non-return pay flow below uses
			// "GetSpecSavList".
			DataTable dataTable = this.bll.GetReturnSpecSavPayFlow(flowNo);
			dataTable.TableName = "GetReturnSpecSavList";
			return DataTableConvertor.ToBinaryString(dataTable);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetSpecSavPayFlow(string flowNo)
		{
			// Shares the table name "GetSpecSavList" with the other special-savings lookups.
			DataTable dataTable = this.bll.GetSpecSavPayFlow(flowNo);
			dataTable.TableName = "GetSpecSavList";
			return DataTableConvertor.ToBinaryString(dataTable);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public string GetGZSaleFlow()
		{
			// The flow number is read from the posted body as a plain string.
			var flow_no = this.GetPostData<string>();
			DataTable dt = this.bll.GetGZSaleFlow(flow_no);
			dt.TableName = "GetGZSaleFlow";
			return DataTableConvertor.ToBinaryString(dt);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.ITEM)]
		public string GetItemClassNames()
		{
			var item_no = this.GetPostData<string>();
			// A fresh RMVipInfoBll is made per call; the out errMsg is discarded, and only the
			// name string goes back to the client.
			var _SRMVipInfo = new RMVipInfoBll();
			string errMsg = string.Empty;
			var item_class_name = _SRMVipInfo.GetItemClassNames(item_no, out errMsg);
			_SRMVipInfo = null;
			return item_class_name;
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.ITEM)]
		public string GetItemBrandNames()
		{
			var item_no = this.GetPostData<string>();
			// Same pattern as GetItemClassNames: the posted item number goes in, the BLL's name
			// string comes out, and errMsg is dropped.
			var _SRMVipInfo = new RMVipInfoBll();
			string errMsg = string.Empty;
			var item_brand_name = _SRMVipInfo.GetItemBrandNames(item_no, out errMsg);
			_SRMVipInfo = null;
			return item_brand_name;
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.ITEM)]
		public string GetItemNames()
		{
			var item_no = this.GetPostData<string>();
			// Same pattern as GetItemClassNames, returning item names for the posted item number.
			var _SRMVipInfo = new RMVipInfoBll();
			string errMsg = string.Empty;
			var item_name = _SRMVipInfo.GetItemNames(item_no, out errMsg);
			_SRMVipInfo = null;

			return item_name;
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public string GetStoredNames()
		{
			// The posted codes string is passed whole to the BLL, and the names string it returns
			// goes back unchanged.
			var codes = this.GetPostData<string>();
			var _SRMVipInfo = new RMVipInfoBll();
			string errMsg = string.Empty;
			var result = _SRMVipInfo.GetStoredNames(codes, out errMsg);
			_SRMVipInfo = null;
			return result;
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public decimal GetVipSpecSaveBalanceByCardId(string cardId)
		{
			// Returns the card's special-savings balance as a decimal straight from the BLL.
			var result = this.bll.GetVipSpecSaveBalanceByCardId(cardId);

			return result;
		}


		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Prc)]
		public string GetPromotionPlanQuery(string beginDateStr, string endDateStr, string plan_no, string item_no, string branch_no)
		{
			// Both date strings go through ParseDateTime before the query.
			var beginDate = this.ParseDateTime(beginDateStr);
			var endDate = this.ParseDateTime(endDateStr);
			var dt = bll.GetPromotionPlanQuery(beginDate, endDate, plan_no, item_no, branch_no);
			dt.TableName = "GetPromotionPlanQuery";
			return DataTableConvertor.ToBinaryString(dt);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetOldSaleFlowNew(string vipType, string card_id)
		{
			// No TableName is set here; the BLL's table name is kept.
			return DataTableConvertor.ToBinaryString(this.bll.GetOldSaleFlowNew(vipType, card_id));
		}

		/// <summary>
		/// The room actions from here to GetRoomFilter carry no Trace filter attribute.
		/// </summary>
		[HttpPost]
		public string GetRoomList(string branch_no)
		{
			var dt = bll.GetRoomList(branch_no);
			// A null table from the BLL yields a null response instead of a conversion.
			if (dt == null)
			{
				return null;
			}
			dt.TableName = "GetRoomList";
			return DataTableConvertor.ToBinaryString(dt);
		}


		[HttpPost]
		public string GetReserveRoomList(string branch_no)
		{
			// As in GetRoomList, a null table from the BLL yields a null response.
			var dt = bll.GetReserveRoomList(branch_no);
			if (dt == null)
			{
				return null;
			}
			dt.TableName = "GetReserveRoomList";
			return DataTableConvertor.ToBinaryString(dt);
		}

		[HttpPost]
		public string ReserveRoom(string branch_no, string jici_roomno, string oper_id, string card_id, string dt_bdateStr, string dt_edateStr)
		{
			// Each date string is cut to its first eight characters and padded with a time of day,
			// so the reservation runs from 000000 on the first day to 235959 on the last; for
			// example, the begin string "20000101123000" becomes "20000101000000". A string
			// shorter than eight characters makes Substring throw.
			var dt_bdate = this.ParseDateTime(dt_bdateStr.Substring(0, 8) + "000000");
			var dt_edate = this.ParseDateTime(dt_edateStr.Substring(0, 8) + "235959");
			return bll.ReserveRoom(branch_no, jici_roomno, oper_id, card_id, dt_bdate, dt_edate);
		}

		[HttpPost]
		public bool CancelRoom(string flow_no, string branch_no, string jici_roomno, string oper_id, string card_id)
		{
			// Cancels by flow number, branch and room, and passes the BLL's boolean result
			// straight back.
			return bll.CancelRoom(flow_no, branch_no, jici_roomno, oper_id, card_id);
		}

		[HttpPost]
		public bool CheckRoom(string branch_no, string jici_roomno, string oper_id, string card_id, string dt_edateStr)
		{
			// Unlike ReserveRoom, the end date is parsed in full and not cut to a whole day.
			var dt_edate = this.ParseDateTime(dt_edateStr);
			return bll.CheckRoom(branch_no, jici_roomno, oper_id, card_id, dt_edate);
		}

		[HttpPost]
		public bool CheckinRoom(string branch_no, string jici_roomno, string oper_id, string card_id, string dt_edateStr)
		{
			// As in CheckRoom, the end date string is parsed whole before being passed on.
			var dt_edate = this.ParseDateTime(dt_edateStr);
			return bll.CheckinRoom(branch_no, jici_roomno, oper_id, card_id, dt_edate);
		}

		[HttpPost]
		public bool CheckoutRoom(string branch_no, string jici_roomno, string oper_id)
		{
			// Check-out needs only branch, room and operator, with no card or date.
			return bll.CheckoutRoom(branch_no, jici_roomno, oper_id);
		}

		[HttpPost]
		public string DelayRoom(string branch_no, string jici_roomno, string oper_id, string dt_edateStr)
		{
			// The new end time is parsed whole; the BLL's string result is returned as is.
			var dt_edate = this.ParseDateTime(dt_edateStr);
			return bll.DelayRoom(branch_no, jici_roomno, oper_id, dt_edate);
		}

		[HttpPost]
		public string GetRoomInfo(string branch_no, string card_id)
		{
			// Returns null when the BLL finds no room data for the branch and card.
			var dt = bll.GetRoomInfo(branch_no, card_id);
			if (dt == null)
			{
				return null;
			}
			dt.TableName = "GetRoomInfo";
			return DataTableConvertor.ToBinaryString(dt);
		}

		[HttpPost]
		public string GetRoomFilter(string branch_no, string filtertype)
		{
			// The filter type string is passed through unchanged; a null table gives a null
			// response.
			var dt = bll.GetRoomFilter(branch_no, filtertype);
			if (dt == null)
			{
				return null;
			}
			dt.TableName = "GetRoomFilter";
			return DataTableConvertor.ToBinaryString(dt);
		}



		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetVipPlusPlanAndInfo(string cardId, string cardType)
		{
			// The plan and card information come back as a DataSet and are converted together.
			var dt = this.bll.GetVipPlusPlanAndInfo(cardId, cardType);

			return DataSetConvertor.ToBinaryString(dt);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string PlusCertValidate(string plusNo, string cardId)
		{
			// The BLL's validation message string is returned as is.
			var retMsg = this.bll.PlusCertValidate(plusNo, cardId);

			return retMsg;
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public bool BuyVipPlus(string cardId, string plusNo,
			string flowNo, string branchNo, string casherNo, string saleId, string sellWay, string memo)
		{
			// The payment lines are posted as a DataTable; all other purchase fields come from the
			// query string.
			var payList = this.GetPostData<DataTable>();
			var result = this.bll.BuyVipPlus(cardId, plusNo, flowNo, branchNo, casherNo, saleId, payList, sellWay, memo);

			return result;
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetVipPlusInfo(string cardId)
		{
			// A null table from the BLL yields a null response.
			var dt = this.bll.GetVipPlusInfo(cardId);
			if (dt == null)
			{
				return null;
			}
			dt.TableName = "GetVipPlusInfo";
			return DataTableConvertor.ToBinaryString(dt);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
		public bool UpdateLastshowmsgDate(string cardId)
		{
			// Passes the card id to the BLL and returns its boolean result.
			return this.bll.UpdateLastshowmsgDate(cardId);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetVipCertificate(string cardId)
		{
			var dt = this.bll.GetVipCertificate(cardId);
			// Only the name assignment is guarded; a null table is still passed to the converter.
			if (dt != null) dt.TableName = "GetVipCertificate";
			return DataTableConvertor.ToBinaryString(dt);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public bool RefundVipPlus(string cardId, string flowNo, string giftcert_nos,
   string branchNo, string casherNo, string saleId)
		{
			// Refund payments are posted as a DataSet, whereas BuyVipPlus takes a DataTable.
			var payList = this.GetPostData<DataSet>();
			return this.bll.RefundVipPlus(cardId, flowNo, giftcert_nos, branchNo, casherNo, saleId, payList);
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public decimal GetPlusCurrentMonthAmount(string cardId)
		{
			// Returns the card's plus amount for the current month as a decimal from the BLL.
			var plusCurrentMonthAmount = this.bll.GetPlusCurrentMonthAmount(cardId);

			return plusCurrentMonthAmount;
		}

		[HttpPost, Filters.Pos.Trace(TraceLevel = TraceLevel.VIP)]
		public string GetPlusConsume(string cardId, string itemNo)
		{
			var dt = this.bll.GetPlusConsume(cardId, itemNo);
			// The consumption rows for the card and item are returned under the table name
			// "PlusLimit".
			dt.TableName = "PlusLimit";
			return DataTableConvertor.ToBinaryString(dt);
		}

		#endregion

		[Filters.Pos.Trace(TraceLevel = TraceLevel.ITEM)]
		[HttpPost]
		public QueryResponseDto<ItemStockDTO> FindStockByItemNos(string operId, string branchNo)
		{ 
			QueryResponseDto<ItemStockDTO> result = new QueryResponseDto<ItemStockDTO>();
			// The posted body is read as one string and passed unsplit to the BLL; the result is
			// wrapped in a QueryResponseDto.
			var data = this.GetPostData<string>();
			var returnData = this.bll.FindStockByItemNos(data, operId, branchNo);
			result.Result = returnData;
			return result; 
		}

    }

}
