/*
 * ASMX web service that takes uploads and small queries from remote clients and passes each to a
 * newly created business object, UploadBll or SYSMailmsgInfoBll. Most methods carry
 * TraceAttribute, so WSMonitorExtension runs around them at level Upload or Other. Exceptions from
 * the business layer reach the caller, which ASP.NET returns as SOAP faults.
 */
using System;
using System.Data;
using System.Collections.Generic; 
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using EVMETOR.ISHOP4.BLL;
 
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.DAL;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Security.Cryptography;



/// <summary>
/// UploadService 的摘要说明
/// </summary>
[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public class UploadService : WebService
{  
    public UploadService()
    {
    }
    /// <summary>
    /// 上传销售数据
    /// </summary>
    /// <param name="dataset"></param>
    /// <param name="credential"></param>
    /// <returns></returns>
    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Upload)]
    public bool UploadSaleData2(DataSet dataset, CredentialSoapHeader credential)
    {
        // Only the first table of the DataSet is uploaded; any others are ignored.
        UploadBll bll = new UploadBll();
        try
        {
            return bll.UploadSaleData2(dataset.Tables[0]);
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
    //获取当前上传最大天数
    [WebMethod]
    public string UploadMaxDays()
    {
        string result = string.Empty;
        UploadBll uploadBll = new UploadBll();
        try
        {
            // Returns the first cell of the first row as text, or an empty string when the table
            // is null or has no rows.
            DataTable dtMaxDays = uploadBll.UploadMaxDays();
            if ((dtMaxDays != null) && (dtMaxDays.Rows.Count > 0))
            {
                result = dtMaxDays.Rows[0][0].ToString();
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return result;
    }

    /// <summary>
    /// 上传销售数据
    /// </summary>
    /// <param name="dataset"></param>
    /// <returns></returns>
    [WebMethod]
    [TraceAttribute(TraceLevel = TraceLevel.Upload)]
    public bool UploadSaleData(DataSet dataset, CredentialSoapHeader credential)
    {
        UploadBll bll = new UploadBll();
        try
        {
            DataTable lotteryTable = null;
            //记录中奖未兑奖流水号
            DataTable lotteryLossTable=null;
            //记录保存在线支付方式销售
            DataTable noAccTable = null;

            // Tables[0] and Tables[1] are always passed; the named extra tables are only looked
            // for when there are more than two, and absent ones go as null. Example: three tables
            // with the third named "NoAcc" give null lottery tables and that table as noAccTable;
            // with exactly two tables all extras are null.
            if (dataset.Tables.Count > 2)
            {
                //彩票中奖
                if (dataset.Tables.Contains("Lottery"))
                {
                    lotteryTable = dataset.Tables["Lottery"];
                }
                //中奖未兑奖流水记录
                if (dataset.Tables.Contains("LotteryLoss"))
                {
                    lotteryLossTable = dataset.Tables["LotteryLoss"];
                }
                //在线支付方式表
                if (dataset.Tables.Contains("NoAcc"))
                {
                    noAccTable = dataset.Tables["NoAcc"];
                }
            }
            return bll.UploadSaleData(dataset.Tables[0], dataset.Tables[1], lotteryTable, lotteryLossTable, noAccTable);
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
    /// 上传操作员日志
    /// </summary>
    /// <param name="dataset"></param>
    /// <returns></returns>
    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Upload)]
    public bool UploadOperatorLog(DataSet dataset, CredentialSoapHeader credential)
    {
        UploadBll bll = new UploadBll();
        try
        {
            return bll.UploadOperatorLog(dataset.Tables[0]);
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
    /// 上传断网交易记录
    /// </summary>
    /// <param name="dataset"></param>
    /// <param name="credential"></param>
    /// <returns></returns>
    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Upload)]
    public bool UploadPosAccount(DataSet dataset, CredentialSoapHeader credential)
    {
        UploadBll bll = new UploadBll();
        try
        {
            return bll.UploadPosAccount(dataset.Tables[0]);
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
    /// 修改兑奖状态
    /// </summary>
    /// <param name="flow_nos">流水号集合</param>
    /// <returns></returns>
    [WebMethod] [TraceAttribute(TraceLevel = TraceLevel.Upload)]
    public bool UpdateLotteryLoss(List<string> flow_nos)
    {
        UploadBll bll = new UploadBll();
        try
        {
            // The flow numbers go straight to the business layer with a fixed second argument of
            // true.
            return bll.UpdateLotteryLoss(flow_nos, true);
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

    #region 功能操作日志
    /// <summary>
    /// 上传网点功能表操作记录表
    /// </summary>
    /// <param name="dtFuncRecord">功能操作记录</param>
    /// <returns></returns>
    [WebMethod,TraceAttribute(TraceLevel = TraceLevel.Upload)]
    public bool UploadPosFuncOper(DataTable dtFuncRecord)
    {
        UploadBll bll = new UploadBll();
        try
        {
            // This method takes a bare DataTable rather than a DataSet.
            return bll.UploadPosFuncOper(dtFuncRecord);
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
    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Upload)]
    public DataTable GetSubShopid(List<string> openIds)
    {
        UploadBll bll = new UploadBll();
        try
        {
            // A null result becomes an empty table, and the table is always named, because a
            // DataTable without a TableName cannot be serialized in a web service response.
            DataTable ret = bll.GetSubShopid(openIds);
            if (ret == null) ret = new DataTable();
            ret.TableName = "GetSubShopid";
            return ret;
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
    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Upload)]
    public void InsertMailMsg(string subject, string detail, string toBranch)
    {
        SYSMailmsgInfoBll bll = new SYSMailmsgInfoBll();
        try
        {
            DateTime now = DateTime.Now;
            // Messages are stored with the fixed oper_id "1001", msg_from "0000" and the server's
            // current time.
            t_sys_mailmsg_info model = new t_sys_mailmsg_info()
            {
                oper_id = "1001",
                msg_from = "0000",
                msg_subject = subject,
                oper_date = now,
                msg_detail = detail,
                toBranch = toBranch
            };
            // A comma is appended to the branch list, so "0101" is passed as "0101,".
            bll.InsertMailMsg(model, toBranch + ",");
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

    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Other)]
    public bool UpgradeHistoryUploadSuccess(decimal[] ids)
    {
        UploadBll bll = new UploadBll();
        // These query methods have no try block, so exceptions leave directly.
        return bll.UpgradeHistoryUploadSuccess(ids);
    }


    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Other)]
    public string GetSqlVersion()
    {
        UploadBll bll = new UploadBll();
        return bll.GetSqlVersion();
    }

    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Other)]
    public int GetUpdateVersionNum()
    {
        UploadBll bll = new UploadBll();
        return bll.GetUpdateVersionNum();
    }

    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Other)]
    public string GetBranchName(string branchNo)
    {
        UploadBll bll = new UploadBll();
        return bll.GetBranchName(branchNo);
    }

    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Upload)]
    public void UploadCavResolve(string branchNo, string posId)
    {
        try
        {
            // Here the business object is created inside the try block, so a failing constructor
            // is caught too.
            UploadBll bll = new UploadBll();
            bll.UploadCavResolve(branchNo, posId);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    [WebMethod, TraceAttribute(TraceLevel = TraceLevel.Upload)]
    public void UploadCavData(string data)
    {
        try
        {
            UploadBll bll = new UploadBll();
            bll.UploadCavData(data);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    #endregion
}
