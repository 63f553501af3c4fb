/*
 * Adds an extension method so pages can call SetSystemValue on a PubClass instance; it forwards to
 * the static PubClass.SetSystemValue and returns its result.
 */
namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 页面经实例调用的公共方法（this.PubClass.SetSystemValue(...)），转给PubClass的静态成员
    /// </summary>
    public static class PubClassInstance
    {
        /// <summary>
        /// 写系统参数：已有则修改，没有则增加。成功返回true
        /// </summary>
        public static bool SetSystemValue(this PubClass pubClass, string varId, string value)
        {
            return PubClass.SetSystemValue(varId, value);
        }
    }
}
