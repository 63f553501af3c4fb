/*
 * A basic POS reply with a success flag and a message; ErrorCode is left out of the JSON when it
 * is null.
 */
namespace JalviNo.eShop.PosModel
{
    /// <summary>
    /// POS接口的简单应答
    /// </summary>
    public class ResponseDto
    {
        public bool success { get; set; }
        public string message { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ErrorCode { get; set; }
    }
}
