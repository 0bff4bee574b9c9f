/*
 * Event signatures for preview display and frame appending, each passing a sender.
 */
using DormeLix.Presenter.Entity;

namespace RALRITIA.UI.Window {
    public delegate void DisplayPreviewEventHandler(object sender, PreviewArg e);
    public delegate void OnAppendFrameEventHandler(object sender, Frame frame);
}
