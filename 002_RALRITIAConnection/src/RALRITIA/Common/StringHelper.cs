/*
 * Extension over string.IsNullOrWhiteSpace; calling it on a null reference returns true.
 */
namespace RALRITIA.Common
{
    public static class StringHelper
    {
        /// <summary>
        /// 静态调用和字符串扩展调用共用
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
