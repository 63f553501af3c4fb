/*
 * Serves download requests from branch and POS clients as an ASMX web service. Most web methods
 * map the virtual folder ~/webservice/zip to a physical path and pass it to a new DownloadBll,
 * together with the branch number, the POS id and a change marker, then return the string that
 * call builds. The marker takes three shapes: isGetAll with a long minFlowId, isGetAll with a
 * DateTime minBkDateTime, or the strings oldTS, targetTS and deleteZipFileName. Each request
 * creates its own DownloadBll, so the class keeps no state between calls. A few methods instead
 * return MD5-tagged file names or "&"-joined advertisement fields.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.IO;
using EVMETOR.Common;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.BLL;
using System.Data;
using System.Collections.Generic;
using JalviNo.CalteNo.Application.Bas;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// DownloadService 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://ishop4.example/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class DownloadService : System.Web.Services.WebService
    {

        #region 获取校验值

        /// <summary>
        /// Returns the t_sys_chk_value object that DownloadBll.GetCheckValue builds for the branch.
        /// branchNo is passed untrimmed, unlike the zip methods below, so surrounding spaces reach
        /// DownloadBll as sent.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public t_sys_chk_value GetCheckValue(string branchNo)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                return target.GetCheckValue(branchNo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 更新商品信息修改标志
        /// <summary>
        /// 更新商品信息修改标志
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public bool UpdateItemFlag()
        {
            // Each call builds a fresh DownloadBll, so nothing from an earlier request carries
            // over into this one.
            DownloadBll target = new DownloadBll();
            try
            {
                // Takes no branch or POS argument, so whatever DownloadBll.UpdateItemFlag changes
                // is not scoped by this method to one client. The bool it returns goes back to the
                // caller unchanged.
                return target.UpdateItemFlag();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载POS机种类基础数据压缩包
        /// <summary>
        ///  下载POS机基础数据压缩包
        ///  pos机信息T_POS(因为与收款机冲突，故移至最后)
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipPosInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                // Server.MapPath turns the application-relative path into the physical folder on
                // this server, and that physical path is what DownloadBll receives.
                string fileFold = Server.MapPath("~/webservice/zip");
                // Only this method and three others (GetZipCashierInfo, GetZipBranchInfo,
                // GetZipItemBarCode) create the folder when it is absent.
                // Directory.CreateDirectory also creates any missing parent folders and does
                // nothing if the folder already exists.
                if (!Directory.Exists(fileFold))
                {
                    Directory.CreateDirectory(fileFold);
                }

                // branchNo and posId are trimmed before the call, so " 0001 " and "0001" reach
                // DownloadBll as the same value. A null in either throws NullReferenceException
                // here, before DownloadBll is reached.
                string strList = target.GetPosInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }

        /// <summary>
        /// 下载收款机种类基础数据压缩包
        /// 以前命名为GetZipPosInfo，但老系统中已存在GetZipPosInfo且参数个数不同，同名方法不允许添加，故改名为GetZipCashierInfo
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipCashierInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            // Same flow as GetZipPosInfo, except that the folder and trimmed identifiers go to
            // DownloadBll.GetCashierInfo.
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                if (!Directory.Exists(fileFold))
                {
                    Directory.CreateDirectory(fileFold);
                }

                // isGetAll and minFlowId are passed through unchanged. This method does not
                // combine them or check either one.
                string strList = target.GetCashierInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }

        #endregion

        #region 下载门店种类基础数据压缩包
        /// <summary>
        /// 下载门店种类基础数据压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipBranchInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            // Same flow as GetZipPosInfo, with the work handed to DownloadBll.GetBranchInfo.
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                if (!Directory.Exists(fileFold))
                {
                    Directory.CreateDirectory(fileFold);
                }

                string strList = target.GetBranchInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载系统参数压缩包
        /// <summary>
        /// 下载系统参数压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipSysParam(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                // The mapped path goes to DownloadBll without an existence check or creation step
                // in this method.
                string fileFold = Server.MapPath("~/webservice/zip");
                // As in the other flow-id methods, the trimmed identifiers, the flag, the folder
                // and minFlowId are passed in that order, and the method returns the string it
                // gets back.
                string strList = target.GetSysParam(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion 

        #region 下载基础数据编码表（付款方式，用户及权限，字典表，键盘布局，作废原因编码）
        /// <summary>
        /// 下载基础数据编码表
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipBaseCode(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            // Delegates to DownloadBll.GetBaseCode with the same argument order as the other
            // flow-id methods.
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                string strList = target.GetBaseCode(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }

        #endregion

        #region 下载商品品类压缩包
        /// <summary>
        /// 下载商品品类压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipItemCls(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // Returns DownloadBll.GetItemCls's string without inspecting or changing it.
                string strList = target.GetItemCls(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }

        #endregion

        #region 下载商品基础资料压缩包
        /// <summary>
        /// 下载商品基础资料压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipItemInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // The flow-id variant of item download. GetZipItemInfo_New further down takes
                // timestamps instead and calls a different DownloadBll method.
                string strList = target.GetItemInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载会员(操作员数据授权信息)压缩包
        /// <summary>
        /// Uses the timestamp form of change marker. oldTS, targetTS and deleteZipFileName are
        /// strings passed through untouched and untrimmed.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetOper_Data_Grant(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // The argument order here differs from the flow-id methods: the folder comes after
                // both timestamps and before deleteZipFileName.
                string strList = target.GetOper_Data_Grant(branchNo, posId, oldTS, targetTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载会员(会员客户信息)压缩包
        /// <summary>
        /// Timestamp-based like GetOper_Data_Grant, with the same parameter order into
        /// DownloadBll.GetCM_Data_New.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetCM_Data_New(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                string strList = target.GetCM_Data_New(branchNo, posId, oldTS, targetTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载商品编码匹配信息压缩包
        /// <summary>
        /// 下载商品编码匹配信息压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipItemMatchInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // Trims branchNo and posId, then delegates to DownloadBll.GetItemMatchInfo with
                // the flow-id argument order.
                string strList = target.GetItemMatchInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载会员(会员资料信息)压缩包
        /// <summary>
        /// Timestamp-based member download. branchNo and posId are not trimmed here, so spaces sent
        /// by the client reach DownloadBll.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipVipInfo_New(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {

            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                string strList = target.GetVipInfo_New(branchNo, posId, oldTS, targetTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载会员(会员拓展信息(妈咪宝贝))压缩包
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetVipInfoSpecMombaby_New(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {

            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // Same timestamp pattern, handed to DownloadBll.GetVipInfoSpecMombaby_New.
                string strList = target.GetVipInfoSpecMombaby_New(branchNo, posId, oldTS, targetTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 获取基础表的最后时间戳
        /// <summary>
        /// Returns DownloadBll.GetMaxTS's string for the named table. tableName is passed untrimmed
        /// and unchecked in this method.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetMaxTS(string tableName)
        {

            DownloadBll target = new DownloadBll();
            try
            {
                return target.GetMaxTS(tableName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载商品资料信息压缩包
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipItemInfo_New(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // The timestamp form of item download. It shares the parameter order of the other
                // *_New methods and calls DownloadBll.GetItemInfo_New.
                string strList = target.GetItemInfo_New(branchNo, posId, oldTS, targetTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 判断有无真实会员数据
        /// <summary>
        /// 判断有无真实会员数据
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public bool IsCmData(string branchNo, string posId, string tableName, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                // Returns DownloadBll.IsCmData's bool directly. This endpoint builds no folder
                // path, because it only asks about data and produces no package.
                return target.IsCmData(branchNo, posId, tableName, minFlowId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 获取基础数据最大时间戳
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetDataTransIniTs(string oldTS, string tableName)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                // Passes oldTS and tableName straight to DownloadBll.GetDataTransIniTs and returns
                // its string.
                return target.GetDataTransIniTs(oldTS, tableName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 获取商品厨房打印
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipItemKitchenPrintInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // The DownloadBll method has the same name as this endpoint. The identifiers are
                // trimmed first, as in the other flow-id methods.
                string strList = target.GetZipItemKitchenPrintInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }

        }
        #endregion

        #region 下载条码压缩包
        /// <summary>
        /// 下载条码压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipItemBarCode(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // One of the four methods that create the zip folder when it is missing, before
                // DownloadBll.GetItemBarCode runs.
                if (!Directory.Exists(fileFold))
                {
                    Directory.CreateDirectory(fileFold);
                }

                string strList = target.GetItemBarCode(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载组合商品压缩包
        /// <summary>
        /// 下载组合商品压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipItemComb(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // Trims the identifiers and delegates to DownloadBll.GetItemComb.
                string strList = target.GetItemComb(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载组合怀孕商品压缩包
        /// <summary>
        /// 下载组合怀孕商品压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipItemElement(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // Trims the identifiers and delegates to DownloadBll.GetItemElement.
                string strList = target.GetItemElement(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载商品店内码价格压缩包
        /// <summary>
        /// 下载商品店内码价格压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipBranchPrice(string branchNo, string posId, bool isGetAll, DateTime minBkDateTime)
        {
            // Uses the DateTime form of change marker. minBkDateTime is passed as received, and a
            // client that omits it sends DateTime's default value.
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // The endpoint name and the DownloadBll method differ: GetZipBranchPrice calls
                // GetBranchPriceSqlLite.
                string strList = target.GetBranchPriceSqlLite(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minBkDateTime);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载会员礼包压缩包
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipVipBirthdayPlan(string branchNo, string posId, bool isGetAll, DateTime minBkDateTime)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // Calls DownloadBll.GetVipBirthdayPlanMasterAndDetails, passing the folder before
                // minBkDateTime, as in the other DateTime methods.
                string strList = target.GetVipBirthdayPlanMasterAndDetails(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minBkDateTime);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载微店奖励信息压缩包
        /// <summary>
        /// 下载微店奖励信息压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipWxShopAwardInfo(string branchNo, string posId, bool isGetAll, DateTime minBkDateTime)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // Trims the identifiers and hands them with the DateTime marker to
                // DownloadBll.GetWxShopAwardInfo.
                string strList = target.GetWxShopAwardInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minBkDateTime);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }

        #endregion

        /// <summary>
        /// 下载会员特价压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipVipSpecPrice(string branchNo, string posId, bool isGetAll, DateTime minBkDateTime)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // Calls DownloadBll.GetVipSpecPriceMasterAndDetails, so the endpoint name does not
                // match the business method it uses.
                string strList = target.GetVipSpecPriceMasterAndDetails(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minBkDateTime);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }

        #region 下载门店条码库存压缩包
        /// <summary>
        /// 下载门店条码库存压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetBarcodeStock(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // A flow-id method whose DownloadBll counterpart has the same name,
                // GetBarcodeStock.
                string strList = target.GetBarcodeStock(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载付款信息压缩包
        /// <summary>
        /// 下载付款信息压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipPayMentInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // Trims the identifiers and delegates to DownloadBll.GetPayMentInfo.
                string strList = target.GetPayMentInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载促销信息压缩包
        /// <summary>
        /// 下载促销信息压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipPromotionInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // The flow-id promotion download. GetZipPromotionInfo_New below uses a timestamp
                // range instead.
                string strList = target.GetZipPromotionInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }

        /// <summary>
        /// Mixes both marker styles: it trims branchNo and posId and takes isGetAll, and it also
        /// takes minTS and maxTS strings plus deleteZipFileName.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipPromotionInfo_New(string branchNo, string posId, bool isGetAll, string minTS, string maxTS, string deleteZipFileName)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // Argument order into DownloadBll: trimmed identifiers, flag, minTS, maxTS,
                // folder, then deleteZipFileName. The two timestamps come before the folder.
                string strList = target.GetZipPromotionInfo_New(branchNo.Trim(), posId.Trim(), isGetAll, minTS, maxTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载会员类型压缩包
        /// <summary>
        /// 下载会员类型压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipVipTypeInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // Trims the identifiers and delegates to DownloadBll.GetVipTypeInfo.
                string strList = target.GetVipTypeInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载会员压缩包
        /// <summary>
        /// 下载会员压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipVipInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // The flow-id member download, distinct from the timestamp-based GetZipVipInfo_New
                // above.
                string strList = target.GetVipInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载信息压缩包
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipMailMsgInfo(string branchNo, string posId, bool isGetAll, long minFlowId)
        {
            DownloadBll target = new DownloadBll();

            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // Trims the identifiers and delegates to DownloadBll.GetMailMsgInfo.
                string strList = target.GetMailMsgInfo(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 图片压缩
        /// <summary>
        /// Takes no isGetAll flag. The identifiers are not trimmed.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetDataPic(string branchNo, string posId, long minFlowId)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");

                // DownloadBll.GetDataPic takes the folder as its first argument, ahead of
                // branchNo, unlike every other zip method in this class.
                string strList = target.GetDataPic(fileFold, branchNo, posId, minFlowId);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 获取文件列表
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetFileListByPic()
        {
            DownloadBll target = new DownloadBll();
            try
            {
                // Maps ~/Photo instead of the zip folder. The folder is not created if absent.
                string fileFold = Server.MapPath("~/Photo");

                // Gives DownloadBll.GetFoldAll both the physical folder and the same location in
                // its "~/Photo" virtual form.
                string strList = target.GetFoldAll(fileFold, "~/Photo");
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 下载会员加强版
        /// <summary>
        /// 下载会员加强版（会员资料信息）压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipVipPlusInfo(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // The DownloadBll method is spelled GetVipPlusIno; the call uses that name as it
                // stands.
                string strList = target.GetVipPlusIno(branchNo, posId, oldTS, targetTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        /// <summary>
        /// 下载会员加强版压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipVipPlusPrice(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // Despite the endpoint name, this calls DownloadBll.GetVipPlusItemInfo, using the
                // timestamp argument order.
                string strList = target.GetVipPlusItemInfo(branchNo, posId, oldTS, targetTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }

        }
        /// <summary>
        /// 下载会员加强版
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetZipVipSetup(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // Timestamp-based call to DownloadBll.GetVipSetup with identifiers passed
                // untrimmed.
                string strList = target.GetVipSetup(branchNo, posId, oldTS, targetTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }

        /// <summary>
        /// 下载会员付款方式压缩包
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetVipSavePaySet(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // Delegates to DownloadBll.GetVipSavePaySet with the same timestamp argument
                // order.
                string strList = target.GetVipSavePaySet(branchNo, posId, oldTS, targetTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }

        /// <summary>
        /// Unlike the other web methods in this class, this one carries no TraceAttribute. It
        /// otherwise follows the timestamp pattern into DownloadBll.GetDataServiceFee.
        /// </summary>
        [WebMethod]
        public string GetDataServiceFee(string branchNo, string posId, string oldTS, string targetTS, string deleteZipFileName)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                string strList = target.GetDataServiceFee(branchNo, posId, oldTS, targetTS, fileFold, deleteZipFileName);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 多店追加下载//获取增量数据的总条数
        /// <summary>
        /// 多店追加下载
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public long GetAddDownDataNum(string branchNo, string posId, System.Collections.ArrayList arrBreakPoint)
        {
            // Has no try/finally. Any exception from DownloadBll propagates directly, and the zero
            // assigned below is always overwritten by the call's result.
            DownloadBll target = new DownloadBll();
            long num = 0;
            // arrBreakPoint is handed over as received. This method does not read or check its
            // contents.
            num = target.GetAddDownDataNum(branchNo, posId, arrBreakPoint);

            return num;
        }
        #endregion

        #region 自动下载api方法
        /// <summary>
        /// 是否设置自动下载
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public bool AutoDownDataYesOrNo()
        {
            // The result depends only on the system setting read on the next line, not on
            // DownloadBll.
            DownloadBll target = new DownloadBll();
            bool res = false;
            // True only when the setting equals "1" exactly, by ordinal comparison without
            // trimming. "0", " 1" and a null value all give false, and "0" is what GetSystemValue
            // receives as its second argument.
            res = ("1".Equals(CommonBLL.GetSystemValue("Mt_CreateDB", "0")));
            return res;
        }


        /// <summary>
        /// Returns one string that joins the MD5 of a branch's item zip file to its file name. It
        /// returns an empty string when that file does not exist.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetMonDataZipInfo(string branchNo)
        {
            try
            {
                string zipFileNameMD5Value = "";
                string MD5Value = "";
                // The file name is built from branchNo with no trimming. For branchNo "0001" it
                // checks ~/webservice/zip/0001_item.zip. A null branchNo concatenates as empty,
                // giving "_item.zip".
                string fileName = Server.MapPath("~/webservice/zip/" + branchNo + "_item.zip");
                if (!File.Exists(fileName))
                {
                    zipFileNameMD5Value = "";
                }
                else
                {
                    MD5Value = FileOper.GetFileMD5(fileName);
                    // There is no separator between hash and name. For branch "0001" the result is
                    // the hash text followed by "0001_item.zip", so a caller must know the length
                    // of FileOper.GetFileMD5's output to split it.
                    zipFileNameMD5Value = MD5Value + branchNo + "_item.zip";
                }
                return zipFileNameMD5Value;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }
        #endregion

        #region 下载双屏信息（双屏广告名称）
        /// <summary>
        /// Joins the trimmed adver_content values of DownloadBll.GetBFNameInfo(adverType, branchNo)
        /// with "&amp;". GetComnoInfoOther reads com_no from the same query.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetBFNameInfoOther(string adverType, string branchNo)
        {
            string res = "";
            DownloadBll db = new DownloadBll();
            // An empty table yields an empty string, because the loop body never runs.
            DataTable dt = db.GetBFNameInfo(adverType, branchNo);
            foreach (DataRow dr in dt.Rows)
            {
                // The "&" is added only once res is non-empty. Rows "a", "", "c" give "a&&c", but
                // rows "", "b" give "b", so leading empty values leave no trace.
                res += (res == "" ? "" : "&") + dr["adver_content"].ToString().Trim();
            }
            return res;
        }
        #endregion
        #region 下载素材文件
        /// <summary>
        /// Returns the MD5 of a file under ~/DoubleScreenFiles followed by the file name as the
        /// client sent it. It returns an empty string if the file is missing or resolves outside
        /// that folder.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetBFFilesInfo(string fileName)
        {
            try
            {
                string zipFileNameMD5Value = "";
                string MD5Value = "";
                // Ends the base path with one separator so the prefix test matches only real
                // children. Without it, a sibling folder such as DoubleScreenFilesOld would also
                // start with the base text.
                string baseFold = Path.GetFullPath(Server.MapPath("~/DoubleScreenFiles")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // Path.GetFullPath collapses "." and ".." segments, so a name such as "x/../y.mp4"
                // is compared by where it actually resolves.
                string filePath = Path.GetFullPath(Server.MapPath("~/DoubleScreenFiles/" + fileName));
                // Both the containment check and the existence check must pass. The prefix
                // comparison ignores case, matching how Windows paths compare.
                if (!filePath.StartsWith(baseFold, StringComparison.OrdinalIgnoreCase) || !File.Exists(filePath))
                {
                    zipFileNameMD5Value = "";
                }
                else
                {
                    MD5Value = FileOper.GetFileMD5(filePath);
                    // The returned name is the fileName argument, not the resolved path. This
                    // mirrors GetMonDataZipInfo's hash-then-name layout with no separator.
                    zipFileNameMD5Value = MD5Value + fileName;
                }
                return zipFileNameMD5Value;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }
        #endregion
        #region 下载双屏信息（双屏广告信息（合作伙伴编号））
        /// <summary>
        /// Runs the same query as GetBFNameInfoOther but joins com_no. A client that pairs the two
        /// lists by position relies on both calls returning rows in the same order.
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetComnoInfoOther(string adverType, string branchNo)
        {
            string res = "";
            DownloadBll db = new DownloadBll();
            DataTable dt = db.GetBFNameInfo(adverType, branchNo);
            foreach (DataRow dr in dt.Rows)
            {
                // Uses the same "&" rule as the other join loops, so empty com_no values behave
                // the same way: a leading one vanishes and a later one leaves a doubled "&".
                res += (res == "" ? "" : "&") + dr["com_no"].ToString().Trim();
            }
            return res;
        }
        #endregion
        #region 下载双屏信息（双屏广告名称）
        /// <summary>
        /// The overload without branchNo. It calls the one-argument DownloadBll.GetBFNameInfo and
        /// joins adver_content with "&amp;".
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetBFNameInfo(string adverType)
        {
            string res = "";
            DownloadBll db = new DownloadBll();
            DataTable dt = db.GetBFNameInfo(adverType);
            foreach (DataRow dr in dt.Rows)
            {
                // Each value is trimmed before joining. A DBNull column converts to an empty
                // string through ToString.
                res += (res == "" ? "" : "&") + dr["adver_content"].ToString().Trim();
            }
            return res;
        }
        #endregion
        #region 下载双屏信息（双屏广告信息（合作伙伴编号））
        /// <summary>
        /// The branch-free counterpart of GetComnoInfoOther. It joins com_no from
        /// DownloadBll.GetBFNameInfo(adverType).
        /// </summary>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetComnoInfo(string adverType)
        {
            string res = "";
            DownloadBll db = new DownloadBll();
            DataTable dt = db.GetBFNameInfo(adverType);
            foreach (DataRow dr in dt.Rows)
            {
                res += (res == "" ? "" : "&") + dr["com_no"].ToString().Trim();
            }
            return res;
        }
        #endregion

        #region 收款机样式配置
        /// <summary>
        /// 下载收款机样式配置压缩包
        /// </summary>
        /// <param name="branchNo"></param>
        /// <param name="posId"></param>
        /// <param name="isGetAll"></param>
        /// <param name="minBkDateTime"></param>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetSysBranchCashierStyle(string branchNo, string posId, bool isGetAll, DateTime minBkDateTime)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // DateTime-marker method. It trims the identifiers and passes the folder before
                // minBkDateTime to DownloadBll.GetSysBranchCashierStyle.
                string strList = target.GetSysBranchCashierStyle(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minBkDateTime);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion

        #region 格式支持记录表
        /// <summary>
        /// 下载格式支持记录表压缩包
        /// </summary>
        /// <param name="branchNo"></param>
        /// <param name="posId"></param>
        /// <param name="isGetAll"></param>
        /// <param name="minBkDateTime"></param>
        /// <returns></returns>
        [WebMethod]
        [TraceAttribute(TraceLevel = TraceLevel.Download)]
        public string GetSysBranchFormatSupport(string branchNo, string posId, bool isGetAll, DateTime minBkDateTime)
        {
            DownloadBll target = new DownloadBll();
            try
            {
                string fileFold = Server.MapPath("~/webservice/zip");
                // Same DateTime pattern as GetSysBranchCashierStyle, delegating to
                // DownloadBll.GetSysBranchFormatSupport.
                string strList = target.GetSysBranchFormatSupport(branchNo.Trim(), posId.Trim(), isGetAll, fileFold, minBkDateTime);
                return strList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                target = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// A data holder pairing an approval flag with a master record and its detail rows. No member
    /// of DownloadService shown here uses it.
    /// </summary>
    public class SelfpurchaseAppDTO
    {
        public SelfpurchaseAppDTO()
        {
        }

        /// <summary>
        /// A plain auto-property. It defaults to false until set.
        /// </summary>
        public bool IsAutoApprove { get; set; }

        /// <summary>
        /// Fully qualified because, inside this namespace, the simple name SelfpurchaseAppDTO binds
        /// to this enclosing class before any type brought in by a using directive.
        /// </summary>
        public JalviNo.CalteNo.Application.Bas.SelfpurchaseAppDTO master { get; set; }

        /// <summary>
        /// Not initialized by the constructor, so it stays null until a caller assigns a list.
        /// SelfpurchaseAppDetailDTO is unqualified and resolves through the namespaces imported at
        /// the top.
        /// </summary>
        public List<SelfpurchaseAppDetailDTO> detail { get; set; }
    }
}
