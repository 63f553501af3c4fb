namespace JalviNo.eShop.PosModel
{
    /// <summary>
    /// POS接口的简单应答
    /// </summary>
    public class ResponseDto
    {
        public bool success { get; set; }
        public string message { get; set; }
        public string ErrorCode { get; set; }
    }
}
