namespace DormeLix.Presenter.Entity
{
    /// <summary>
    ///     图幅方向：H 横放（长边水平），V 竖放（长边竖直）
    /// </summary>
    public enum DirectionMode
    {
        H = 0,
        V = 1
    }
}
