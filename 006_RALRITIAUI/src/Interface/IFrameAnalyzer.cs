/*
 * Contract that turns one FrameBlock into FrameAnalysisData.
 */
namespace DormeLix.Presenter.Interface
{
    using DormeLix.Presenter.Entity;

    public interface IFrameAnalyzer
    {
        FrameAnalysisData Analyze(FrameBlock frameBlock);
    }
}
