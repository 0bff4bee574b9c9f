/*
 * Status is nested, so code names its values as PrintResultArg.Status.Success and
 * PrintResultArg.Status.Failed.
 */
namespace DormeLix.Presenter.Entity
{
    /// <summary>
    ///     单个图框的打印结果
    /// </summary>
    public class PrintResultArg
    {
        public enum Status
        {
            Success,
            Failed
        }

        public Status Result { get; set; }

        public FrameBlock Block { get; set; }

        public string ErrorMsg { get; set; }
    }
}
