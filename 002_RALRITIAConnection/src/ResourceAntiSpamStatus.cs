
namespace RALRITIA.Connection
{
    /// <summary>
    /// No explicit values, so members number from zero in declared order; reordering changes their
    /// meaning.
    /// </summary>
    public enum ResourceAntiSpamStatus
    {
        /// <summary>
        /// 通过
        /// </summary>
        Pass,

        /// <summary>
        /// 可疑
        /// </summary>
        Suspected,

        /// <summary>
        /// 垃圾
        /// </summary>
        Junk
    }
}
