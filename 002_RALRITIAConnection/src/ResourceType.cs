using System.Collections.Generic;

namespace RALRITIA.Connection
{
    /// <summary>
    /// Explicit values from 0 to 4; keep them fixed, because numbers are what map to these members.
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 列表
        /// </summary>
        List = 1,
        /// <summary>
        /// 卡片
        /// </summary>
        Card = 2,
        /// <summary>
        /// 文件夹
        /// </summary>
        Folder = 3,
        /// <summary>
        /// 文件
        /// </summary>
        File = 4
    }
}
