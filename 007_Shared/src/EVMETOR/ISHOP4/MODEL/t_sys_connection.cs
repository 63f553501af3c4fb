/*
 * Query filter for online connections, made of an operator id and an IP text, both optional
 * strings.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 在线连接（t_sys_connection）的查询条件：操作员（空为全部）、电脑/IP（LIKE模式）
    /// </summary>
    public class t_sys_connection
    {
        public string OperId { get; set; }
        public string IpAddr { get; set; }
    }
}
