namespace DormeLix.Presenter.Entity
{
    /// <summary>
    ///     图框分析结果（IFrameAnalyzer.Analyze 的返回类型，目前无人调用）
    /// </summary>
    public class FrameAnalysisData
    {
    }
}
