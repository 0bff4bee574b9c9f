/*
 * Collects a name and two whole sizes in a fixed dialog. Pressing OK builds a Frame, hands it to
 * every OnAppendFrame subscriber and only then sets DialogResult.OK. Messages go to the optional
 * Displayer. An exception from the Frame constructor or from a subscriber is logged, shown and
 * passed to ExceptionAnalyticsItem.UploadAsync instead of leaving the click handler.
 */
using System;
using System.Windows.Forms;
using DormeLix.Presenter.Entity;
using DormeLix.Presenter.Interface;
using RALRITIA.Common;
using RALRITIA.UI.Properties;

namespace RALRITIA.UI.Window
{
    /// <summary>
    /// 新增图幅：输入自定义图幅的名称和图纸宽、高（毫米，0° 时沿 X、Y），确定后以 OnAppendFrame 交出新图幅。
    /// </summary>
    public class AddCustomFrameForm : ToolFormBase
    {
        public event OnAppendFrameEventHandler OnAppendFrame;

        public IMessageDisplayer Displayer { get; set; }

        private readonly TextBox textBox_name = new TextBox { Name = "textBox_name", Left = 90, Top = 12, Width = 150 };
        private readonly NumericUpDown numericUpDown_width = new NumericUpDown { Name = "numericUpDown_width", Left = 90, Top = 42, Width = 80, Minimum = 1, Maximum = 10000, Value = 420 };
        private readonly NumericUpDown numericUpDown_height = new NumericUpDown { Name = "numericUpDown_height", Left = 90, Top = 72, Width = 80, Minimum = 1, Maximum = 10000, Value = 297 };
        private readonly Button button_ok = new Button { Name = "button_ok", Left = 84, Top = 108, Width = 74 };
        /// <summary>
        /// Cancel sets its result through its DialogResult property alone; OK has no such property
        /// and sets the result in the click handler.
        /// </summary>
        private readonly Button button_cancel = new Button { Name = "button_cancel", Left = 166, Top = 108, Width = 74, DialogResult = DialogResult.Cancel };

        public AddCustomFrameForm()
        {
            Text = $"{Resources.main_menu_name}-{Resources.newFrame}";
            ClientSize = new System.Drawing.Size(252, 144);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            button_ok.Text = Resources.confirm;
            button_cancel.Text = Resources.Cancel;
            button_ok.Click += button_ok_Click;
            Controls.Add(new Label { Text = "图幅名称", Left = 10, Top = 15, AutoSize = true });
            Controls.Add(new Label { Text = "宽（mm）", Left = 10, Top = 45, AutoSize = true });
            Controls.Add(new Label { Text = "高（mm）", Left = 10, Top = 75, AutoSize = true });
            Controls.AddRange(new Control[] { textBox_name, numericUpDown_width, numericUpDown_height, button_ok, button_cancel });
            // Enter presses OK and Esc presses Cancel.
            AcceptButton = button_ok;
            CancelButton = button_cancel;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            try
            {
                // Whitespace-only names trim to empty and are rejected before any frame is built.
                string name = textBox_name.Text.Trim();
                if (name.Length == 0)
                {
                    Displayer?.Console("请输入图幅名称。");
                    return;
                }
                // The casts drop any fraction, so a value of 420.7 would give 420. If a subscriber
                // throws, DialogResult stays unchanged.
                OnAppendFrame?.Invoke(this, new Frame(name, (int)numericUpDown_width.Value, (int)numericUpDown_height.Value));
                DialogResult = DialogResult.OK;
            }
            catch (Exception exp)
            {
                Logger.Default.Warn(exp);
                Displayer?.Console(exp.Message);
                new Analytics.ExceptionAnalyticsItem(exp).UploadAsync();
            }
        }
    }
}
