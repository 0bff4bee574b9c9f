/*
 * Printer contract: prints one frame to an output path, or prints or previews a batch of plot
 * requests with a device and style sheet, and reports each print's end and the batch end through
 * events.
 */
namespace DormeLix.Presenter.Interface
{
    using System.Collections.Generic;
    using DormeLix.Presenter.Entity;

    public interface IPrinter
    {
        event OnPrintEndEventHandler OnPrindEnd;

        event System.EventHandler<System.EventArgs> OnBatchPrintEnd;

        void Print(FrameBlock frameBlock, string deviceName, string styleSheet, string outPath);

        void Print(List<PlotRequest> requests, string deviceName, string styleSheet);

        void Preview(List<PlotRequest> requests, string deviceName, string styleSheet);
    }

    public delegate void OnPrintEndEventHandler(object sender, PrintResultArg arg);
}
