namespace EVMETOR.ISHOP4.BLL
{
    public static partial class CommonBLL
    {
        /// <summary>
        /// 取系统参数值，不存在时为空串
        /// </summary>
        public static string GetSystemValue(string varId)
        {
            return GetSystemValue(varId, string.Empty);
        }
    }
}
