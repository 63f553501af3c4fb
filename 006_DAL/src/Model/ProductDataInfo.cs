/*
 * Three plain data classes, none of whose properties validate or transform values. ProductDataInfo
 * gathers product, database, account and send-state strings plus send-mode switches. TimeDel pairs
 * a name and version with a System.Timers.ElapsedEventHandler. MessageAgent holds six strings.
 * Only members with explicit initializers have non-null defaults; everything else starts as null,
 * false or 0.
 */
using System;

namespace Model
{
    public class ProductDataInfo
    {
        
        /// <summary>
        /// These backing fields all start null. keyValue is exposed through the lowercase key
        /// property rather than a property named after it.
        /// </summary>
        private string productName, dBPort, exampleName, dBName, 
            status, statusName, remarks, password, account, keyValue;
        /// <summary>
        /// SendType is kept as a string code and starts at 0. Its comment names 0 and 1 as the
        /// values, but nothing here rejects any other string.
        /// </summary>
        private string _SendType = "0";//发送方式0 1
        public string SendType
        {
            get
            {
                return _SendType;
            }
            set
            {

                _SendType = value;

            }
        }//发送方式0 1
        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        private bool _OnlySendWx = false;//只处理微信发送
        public bool OnlySendWx
        {
            get
            {
                return _OnlySendWx;
            }
            set
            {

                _OnlySendWx = value;

            }
        }//只处理微信发送

        
        /// <summary>
        /// _appName starts empty, so AppName reads as an empty string rather than null unless null
        /// is assigned.
        /// </summary>
        private string _appName = "";//企业应用名称.功能标识

        public string AppName
        {
            get
            {
                return _appName;
            }
            set
            {

                _appName = value;

            }
        }
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }
        /// <summary>
        /// ProductId is an int auto-property and reads 0 until set.
        /// </summary>
        public int ProductId { get; set; }

        public string AppCode { get; set; }

        /// <summary>
        /// Send_flag starts at 2, which its comment lists as the sending state, so a fresh instance
        /// reports sending before any assignment.
        /// </summary>
        private string _Send_flag = "2";//0未发送1已发送2发送中

        public string Send_flag
        {
            get
            {
                return _Send_flag;
            }
            set
            {

                _Send_flag = value;

            }
        }

        /// <summary>
        /// Send_flag_wx uses the same codes but is tracked separately, also starting at 2, so the
        /// two flags can hold different states.
        /// </summary>
        private string _Send_flag_wx = "2";//0未发送1已发送2发送中
        public string Send_flag_wx
        {
            get
            {
                return _Send_flag_wx;
            }
            set
            {

                _Send_flag_wx = value;

            }
        }

        
        public string Product { get; set; }

        public string ExampleName
        {
            get { return exampleName; }
            set { exampleName = value; }
        }
        public string RegPath { get; set; }
        public string GuId { get; set; }

        public string DBPort
        {
            get { return dBPort; }
            set { dBPort = value; }
        }

        public string DBName
        {
            get { return dBName; }
            set { dBName = value; }
        }

        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        public string StatusName
        {
            get { return statusName; }
            set { statusName = value; }
        }

        public string Remarks
        {
            get { return remarks; }
            set { remarks = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public string key
        {
            get { return keyValue; }
            set { keyValue = value; }
        }

        public string Account
        {
            get { return account; }
            set { account = value; }
        }
        public string SiteUrl { get; set; }

        public string CustomerName { get; set; }
    }

    /// <summary>
    /// TimeDel's delegate has the same type as the Elapsed event of System.Timers.Timer, so the
    /// stored handler can be added to that event directly.
    /// </summary>
    public class TimeDel
    {
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {

                name = value;

            }
        }

        private string version;
        public string Version
        {
            get
            {
                return version;
            }
            set
            {

                version = value;

            }
        }

        /// <summary>
        /// The handler is null until assigned.
        /// </summary>
        private System.Timers.ElapsedEventHandler _methodDel;
        public System.Timers.ElapsedEventHandler methodDel
        {
            get
            {
                return _methodDel;
            }
            set
            {

                _methodDel = value;

            }
        }
    }

    /// <summary>
    /// MessageAgent has only auto-properties with no initializers, so all six strings start null.
    /// </summary>
    public class MessageAgent
    {
        public string messageSend { get; set; }
        public string userId { get; set; }
        public string userPwd { get; set; }
        public string userEnd { get; set; }
        public string linkRef { get; set; }
        public string linkID { get; set; }
    }
}
