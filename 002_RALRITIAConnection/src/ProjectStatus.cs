
namespace RALRITIA.Connection
{
    /// <summary>
    /// 项目状态
    /// </summary>
    public enum ProjectStatus
    {
        /// <summary>
        /// 未知状态
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 工作状态
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 归档状态
        /// </summary>
        Archived = 2,
        /// <summary>
        /// 回收站状态
        /// </summary>
        Recycle = 3
    }
}
