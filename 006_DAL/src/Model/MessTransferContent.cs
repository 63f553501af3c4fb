/*
 * Carries one outgoing message: subject, third-party serial number, content, original content,
 * receive channel and send status. It also defines mess_t_sys_system, a serializable entity
 * holding a variable id, name and value plus an IsNew flag.
 */
using System;

namespace Model
{
    public class MessTransferContent
    {
        /// <summary>
        /// 消息主题(短信通道可忽略)
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// 第三方消息流水号（第三方消息凭证）
        /// </summary>
        public string MessNo { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 消息发送类型
        /// </summary>
        public CommonEnum.MessReceiveType ReceiveType { get; set; }

        /// <summary>
        /// 消息发送状态
        /// </summary>
        public CommonEnum.MessSendStatus SendStatus { get; set; }

        /// <summary>
        /// 消息原内容
        /// </summary>
        public string OriginMessage { get; set; }

        public MessTransferContent()
        {
            // Enum members start at 1, so without this the default 0 would be no defined
            // MessSendStatus; each new message therefore starts as WaitSend.
            this.SendStatus = CommonEnum.MessSendStatus.WaitSend;
        }
    }

    #region mess_t_sys_system
    /// <summary>
    /// t_sys_system:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class mess_t_sys_system : Object
    {
        public mess_t_sys_system()
        { }
        #region Model
        /// <summary>
        /// Starts false, and nothing in this class sets it except the IsNew setter.
        /// </summary>
        private bool _isNew = false;

        private string _sys_var_id;
        private string _sys_var_name;
        private string _sys_var_value;

        /// <summary>
        /// 变量ID
        /// </summary>
        public string sys_var_id
        {
            set { _sys_var_id = value; }
            get { return _sys_var_id; }
        }
        /// <summary>
        /// 变量标题
        /// </summary>
        public string sys_var_name
        {
            set { _sys_var_name = value; }
            get { return _sys_var_name; }
        }
        /// <summary>
        /// 变量内容
        /// </summary>
        public string sys_var_value
        {
            set { _sys_var_value = value; }
            get { return _sys_var_value; }
        }

        public bool IsNew
        {
            set { _isNew = value; }
            get { return _isNew; }
        }
        #endregion Model

    }
    #endregion
}
