/*
 * Carries the POS start-up exchange. The request sends the program and updater file names and a
 * branch and POS id, and the reply returns a connection string, the server versions, the highest
 * flow number and a few settings as strings. ServerTimeDto pairs a database time, which may be
 * absent, with the web server time. Only the request classes are marked Serializable, which
 * BinaryFormatter needs; the reply classes lack it and so cannot pass through that formatter.
 */
using System;

namespace JalviNo.eShop.PosModel.PosInit
{
    /// <summary>
    /// POS启动时取得的初始设置
    /// </summary>
    public class InitSettingInfo
    {
        /// <summary>数据库连接字符串</summary>
        public string ConnectionString { get; set; }
        /// <summary>服务器上的POS程序版本</summary>
        public string ServerPosVersion { get; set; }
        /// <summary>服务器上的升级程序版本</summary>
        public string ServerUpdateVersion { get; set; }
        /// <summary>POS机最大流水号</summary>
        public string MaxFlowId { get; set; }
        /// <summary>
        /// These four values are kept as raw strings; the model does no parsing or checking.
        /// </summary>
        public string item_prc_gettime { get; set; }
        public string BigDataTrans { get; set; }
        public string hs_adjust_diff { get; set; }
        public string hs_adjust_diff_qty { get; set; }
    }

    /// <summary>
    /// POS启动时提交的本机信息
    /// </summary>
    [Serializable]
    public class InitSettingInfoRequest
    {
        /// <summary>POS程序文件</summary>
        public PosVersionRequest PoseVerson { get; set; }
        /// <summary>升级程序文件</summary>
        public PosVersionRequest UpdateVersion { get; set; }
        /// <summary>取最大流水号的分店与POS机</summary>
        public MaxFlowNoRequest MaxFlowNo { get; set; }
    }

    /// <summary>
    /// 要比对版本的程序文件
    /// </summary>
    [Serializable]
    public class PosVersionRequest
    {
        public string FileName { get; set; }
        public bool IsSupportedFramework4 { get; set; }
    }

    /// <summary>
    /// 分店与POS机
    /// </summary>
    [Serializable]
    public class MaxFlowNoRequest
    {
        public string branch_no { get; set; }
        public string pos_id { get; set; }
    }

    /// <summary>
    /// 服务器时间
    /// </summary>
    public class ServerTimeDto
    {
        /// <summary>单据时间（数据库服务器时间）</summary>
        public DateTime? BillTime { get; set; }
        /// <summary>Web服务器时间</summary>
        public DateTime SysTime { get; set; }
    }
}
