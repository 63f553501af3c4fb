/*
 * Wraps a string key so it can be passed around as a typed value; ToString returns that string.
 */
namespace JalviNo.CalteNo.Domain
{
    /// <summary>
    /// 带值的系统键（如增值功能号：SystemKeyConstants.Vfunc24.Value为“24”）
    /// </summary>
    public sealed class SystemKey
    {
        public SystemKey(string value)
        {
            Value = value;
        }

        /// <summary>键值</summary>
        public string Value { get; }

        public override string ToString()
        {
            return Value;
        }
    }
}
