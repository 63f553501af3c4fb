/*
 * Adds a typed Result to ResponseDto, plus a list-returning variant that also carries a
 * JsonContent string.
 */
namespace JalviNo.eShop.PosModel
{
    /// <summary>
    /// POS接口带结果的应答
    /// </summary>
    public class ResponseDto<T> : ResponseDto
    {
        public T Result { get; set; }
    }
}

namespace JalviNo.eShop.PosModel
{
    /// <summary>
    /// POS接口返回列表的应答
    /// </summary>
    public class QueryResponseDto<T> : ResponseDto<System.Collections.Generic.List<T>>
    {
        /// <summary>附带的JSON内容</summary>
        public string JsonContent { get; set; }
    }
}
