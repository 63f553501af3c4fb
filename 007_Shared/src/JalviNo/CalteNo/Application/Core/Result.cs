/*
 * Carries a success flag, a message and optional data back from a service. It is built either
 * through the chaining setters or by implicit conversion from the business layer's ExecuteResult
 * types.
 */
namespace JalviNo.CalteNo.Application.Core
{
    /// <summary>
    /// 带数据的执行结果
    /// </summary>
    public class Result<T>
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public T Data { get; set; }

        /// <summary>
        /// Sets success and data but leaves Message as it was. It returns the same instance so that
        /// calls can be chained.
        /// </summary>
        public Result<T> SetData(T data)
        {
            Success = true;
            Data = data;
            return this;
        }

        /// <summary>
        /// Data is left as it was when failure is marked.
        /// </summary>
        public Result<T> SetError(string message)
        {
            Success = false;
            Message = message;
            return this;
        }

        /// <summary>
        /// 系统出错（异常）时的失败结果
        /// </summary>
        public Result<T> SetSysError(string message)
        {
            return SetError(message);
        }

        /// <summary>
        /// 业务层的ExecuteResult即同一结果
        /// </summary>
        public static implicit operator Result<T>(JalviNo.CalteNo.Common.ExecuteResult<T> result)
        {
            // A null ExecuteResult converts to a null Result rather than a failed one.
            return result == null ? null : new Result<T> { Success = result.Success, Message = result.Message, Data = result.Data };
        }

        /// <summary>
        /// 不带数据的ExecuteResult：成功与否和信息
        /// </summary>
        public static implicit operator Result<T>(JalviNo.CalteNo.Common.ExecuteResult result)
        {
            return result == null ? null : new Result<T> { Success = result.Success, Message = result.Message };
        }
    }

    /// <summary>
    /// 会员卡状态（t_rm_vip_info.card_status）
    /// </summary>
    public enum CardStatus
    {
        正常未挂失 = 0,
        充值待激活 = 1,
        已挂失 = 2,
        已退会 = 3,
        挂失待激活 = 4,
        换卡 = 5,
        解除捆绑 = 6
    }
}
