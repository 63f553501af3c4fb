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
