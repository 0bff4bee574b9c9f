namespace RALRITIA.UI.Interface
{
    using RALRITIA.UI.Entity;

    public interface IFrameAnalyzer
    {
        /// <summary>
        /// Produces analysis data for one detected frame block.
        /// </summary>
        FrameAnalysisData Analyze(FrameBlock frameBlock);
    }
}
