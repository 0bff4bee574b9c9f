/*
 * Defines model detail levels from Full down to Nano, a bit mask built from those levels, the
 * states of an approval draw, and an interface for objects that report their level.
 */
using RALRITIA.Common;
using RALRITIA.Common.FileTranse;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RALRITIA.Connection
{
    /// <summary>
    /// Declaration order gives these members the values 0 to 3, and BIMModelLevelMask shifts by
    /// those values, so reordering the members changes every mask.
    /// </summary>
    public enum BIMModelLevel
    {
        /// <summary>
        /// 完整模型——叶子节点达到所需精度
        /// </summary>
        Full,
        /// <summary>
        /// 简略模型——中间节点达到所需精度
        /// </summary>
        Short,
        /// <summary>
        /// 微模型——最低精度（单个族的尺寸）
        /// </summary>
        Micro,
        /// <summary>
        /// 纳米模型——模型的最小外接矩形+BCF
        /// </summary>
        Nano
    }

    public enum BIMModelLevelMask
    {
        /// <summary>
        /// Each bit is 1 shifted by the level's value: Full 1, Short 2, Micro 4, Nano 8.
        /// </summary>
        Full = 1 << (int)BIMModelLevel.Full,
        Short = 1 << (int)BIMModelLevel.Short,
        Micro = 1 << (int)BIMModelLevel.Micro,
        Nano = 1 << (int)BIMModelLevel.Nano,
        /// <summary>
        /// The Upper masks accumulate. ShortUpper is 3 (Full and Short), MicroUpper is 7, and All
        /// is 15. Each covers one level and every level listed before it.
        /// </summary>
        ShortUpper = Full | Short,
        MicroUpper = ShortUpper | Micro,
        All = MicroUpper | Nano
    }

    public enum ApprovalDrawStatus
    {
        /// <summary>
        /// 未达审批时间
        /// </summary>
        NotReached = 0,
        /// <summary>
        /// 审批抽签中
        /// </summary>
        Undraw = 1,
        /// <summary>
        /// 已抽签
        /// </summary>
        Drawn = 2,
        /// <summary>
        /// 抽签失败
        /// </summary>
        Failed = 3

    }

    public interface IBIMModelLevel
    {
        BIMModelLevel Level { get; }
    }
}
