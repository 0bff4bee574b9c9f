/*
 * Stored in NBSettings as StandardFrameSizeCalcMode, which defaults to Standard.
 */
namespace DormeLix.Presenter.Entity
{
    /// <summary>
    ///     标准图幅加长尺寸的取整方式，顺序与“标准图幅尺寸计算方式”菜单一致：
    ///     四舍五入、向上取整、向下取整、标准尺寸（GB/T 50001 加长尺寸表）
    /// </summary>
    public enum FrameSizeCalcMode
    {
        Round = 0,
        Ceiling = 1,
        Floor = 2,
        Standard = 3
    }
}
