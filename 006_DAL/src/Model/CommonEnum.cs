/*
 * Groups the enums for a message's receive channel, its send status and its processing status,
 * each member carrying Chinese display text in a Description attribute.
 */
using System.ComponentModel;

namespace Model
{
    public class CommonEnum
    {
        /// <summary>
        /// 消息接收方式
        /// </summary>
        public enum MessReceiveType
        {
            [Description("短信")]
            Sms = 1,
            [Description("微信")]
            WebChat = 2,
            [Description("短信与微信")]
            WebChatandSms = 3,
            /// <summary>
            /// Value 4 differs from WebChatandSms (3) in that, when both channels exist, only
            /// WebChat is used.
            /// </summary>
            [Description("短信与微信同时存在优先微信")]
            OnlyWebChat = 4
        }

        public enum MessSendStatus
        { 
            [Description("无需发送")]
            NoneSend = 1,
            [Description("等待发送")]
            WaitSend = 2,
            [Description("已发送")]
            Sended = 3,
            [Description("发送失败")]
            SendFail = 4
        }

        /// <summary>
        /// 消息状态
        /// </summary>
        public enum MessStatus
        { 
            [Description("等待第三方发送")]
            WaitThirdPartySend = 5
        }
    }
}
