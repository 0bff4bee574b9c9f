/*
 * Shows progress and results of a frame-detection run on the given ISmartFrame. OnLoad starts
 * SmartInsertFrame in the background, and the detection reports through OnFrameReadProgress, which
 * updates the label and Count. Results or error text are posted back to the form's thread. Closing
 * the form sets _closing, so the next progress callback throws from inside the detection. The OK
 * button stays disabled until the run ends, whether it succeeded, found nothing or failed, and
 * then only closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using RALRITIA.Async;
using RALRITIA.Connection;
using RALRITIA.Common;
using RALRITIA.UI.Analytics;
using DormeLix.Presenter.Interface;
using DormeLix.Presenter.Entity;

namespace RALRITIA.UI.Window
{
    public partial class SmartInsertFrameForm : ToolFormBase
    {
        private ISmartFrame _smartFrame;
        /// <summary>
        /// Set by OnClosing on the UI thread and read by OnFrameReadProgress on the background
        /// thread.
        /// </summary>
        private bool _closing;

        /// <summary>
        /// 读取到的帧的数量
        /// </summary>
        public int Count { get; private set; }

        public SmartInsertFrameForm(ISmartFrame smartFrame)
        {
            _smartFrame = smartFrame;

            InitializeComponent();
            Init();


        }

        private void Init()
        {
            labMain.Text = Properties.Resources.loadding;
            btnOk.Text = Properties.Resources.iknow;
            Text = Properties.Resources.smart_insert_frame;
            // Re-enabled only by the finally block in SmartInsertFrame, so OK can't be used while
            // detection is running.
            btnOk.Enabled = false;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Only a close that is not cancelled by a handler marks _closing; a cancelled close
            // leaves detection running.
            if (!e.Cancel)
            {
                _closing = true;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            new ScreenAnalyticsItem("智能识图").UploadAsync();
            new EventAnalyticsItem("智能识图", "打开").UploadAsync();

            base.OnLoad(e);

            labMain.Text = string.Format(Properties.Resources.frameReadProgressFormat, 0d, 0);
            // Runs in the background so the form shows, repaints and can be closed during detection.
            AsyncManager.Instance.BeginInvoke(c => SmartInsertFrame());
        }

        private void OnFrameReadProgress(FrameReadProgressEventArgs args)
        {
            if (_closing)
            {
                // If this reaches SmartInsertFrame's catch, it is logged, uploaded and shown like
                // any other failure.
                throw new Exception(Properties.Resources.userStopPrint);
            }
            // Progress as a fraction from double division, e.g. 25 of 100 gives 0.25; a Totle of 0
            // gives NaN or Infinity rather than throwing.
            // Detection runs in the background; the label is written on the form's thread.
            UtilityHelper.SafeBeginInvoke(this, () => labMain.Text = string.Format(Properties.Resources.frameReadProgressFormat, (double)args.CurrentIndex / args.Totle, args.ReadedCount));
            // Set on the background thread after the label update is queued, so Count holds the
            // latest ReadedCount.
            Count = args.ReadedCount;
        }

        private void SmartInsertFrame()
        {
            try
            {
                // Keys are frame ids looked up in FrameCollection, and values are the per-frame
                // counts shown in the result.
                SortedList<decimal, int> frameCountList = _smartFrame.SmartInsertFrame(new FrameReadProgress(OnFrameReadProgress));

                if (frameCountList.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    Frame frame;
                    foreach (var item in frameCountList)
                    {
                        // Ids missing from FrameCollection are logged and skipped, so the result
                        // can list fewer frames than were detected.
                        if (!FrameCollection.Instance.TryGet(item.Key, out frame))
                        {
                            Logger.Default.Error("can not find frame id:" + item.Key);
                            continue;
                        }
                        sb.AppendFormat(Properties.Resources.smartResultFormat, frame.DisplayName, item.Value);
                    }

                    // Trim removes commas (ASCII and full-width) and spaces left at either end by
                    // the per-item format.
                    UtilityHelper.SafeBeginInvoke(this, () => labMain.Text = string.Format(Properties.Resources.smartResultSuccessFormat, sb.ToString().Trim(',', ' ', '，')));
                }
                else
                {
                    UtilityHelper.SafeBeginInvoke(this, () => labMain.Text = Properties.Resources.notReadFrame);
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex);
                new ExceptionAnalyticsItem(ex).UploadAsync();
                // The failure replaces the progress text.
                UtilityHelper.SafeBeginInvoke(this, () => labMain.Text = ex.Message);
            }
            finally
            {
                // Runs after success, an empty result or a failure, so OK always becomes usable
                // once detection ends.
                UtilityHelper.SafeBeginInvoke(this, () => btnOk.Enabled = true);
            }
        }


        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnShare_Click(object sender, EventArgs e)
        {
            new ShareForm().Show(this);
        }
    }
}
