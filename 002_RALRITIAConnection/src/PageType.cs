
namespace RALRITIA.Connection
{
    /// <summary>
    /// Values skip 2, so casts from int must not assume a continuous range.
    /// </summary>
    public enum PageType
    {
        /// <summary>
        /// 待签审
        /// </summary>
        Undraw = 1,
        /// <summary>
        /// 已签审
        /// </summary>
        Drawn = 3,
        /// <summary>
        /// 失败
        /// </summary>
        Failed = 4
    }
}
