/*
 * Two generic holders pair a result code with a payload: gd with a message, ge with data. Each
 * constructor only stores both values, which stay publicly settable, and neither class checks or
 * interprets the code itself.
 */
namespace JalviNo.CalteNo.Infrastructure.Tools
{
    /// <summary>
    /// 失败结果：代码与提示
    /// </summary>
    public class gd<TCode, TMsg>
    {
        public gd(TCode code, TMsg msg)
        {
            this.code = code;
            this.msg = msg;
        }

        /// <summary>结果代码</summary>
        public TCode code { get; set; }
        /// <summary>提示</summary>
        public TMsg msg { get; set; }
    }

    /// <summary>
    /// 成功结果：代码与数据
    /// </summary>
    public class ge<TCode, TData>
    {
        public ge(TCode code, TData data)
        {
            this.code = code;
            this.data = data;
        }

        /// <summary>结果代码（0-成功）</summary>
        public TCode code { get; set; }
        /// <summary>数据</summary>
        public TData data { get; set; }
    }
}
