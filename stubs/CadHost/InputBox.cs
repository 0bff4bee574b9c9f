// CadHost: a plain stand-in of the CAD system (not the real CAD, not rebuilt).
// Where the CAD takes a mouse drag or pick, the stand-in asks for the point in this small box
// (OK = the point given, Cancel = the user's Esc).
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DormeLix.Presenter.Geometry;

namespace CadHost
{
    public class InputBox : Form
    {
        private readonly Label label = new Label { Name = "label", Left = 10, Top = 10, Width = 300 };
        private readonly TextBox textBox = new TextBox { Name = "textBox", Left = 10, Top = 34, Width = 300 };
        private readonly Button buttonOk = new Button { Name = "buttonOk", Text = "确定", Left = 154, Top = 66, Width = 74, DialogResult = DialogResult.OK };
        private readonly Button buttonCancel = new Button { Name = "buttonCancel", Text = "取消", Left = 236, Top = 66, Width = 74, DialogResult = DialogResult.Cancel };

        private InputBox(string prompt, string value)
        {
            Text = "CadHost";
            label.Text = prompt;
            textBox.Text = value;
            ClientSize = new System.Drawing.Size(320, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Asks for a point "x,y" (value is offered); null when cancelled. An answer that is not a
        /// point is asked again.
        /// </summary>
        public static Point3D AskPoint(string prompt, Point3D value)
        {
            string text = value == null ? "" : Format(value), ask = prompt;
            while (true)
            {
                using (var box = new InputBox(ask, text))
                {
                    if (box.ShowDialog() != DialogResult.OK)
                        return null;
                    text = box.textBox.Text;
                }
                var parts = text.Split(',');
                if (parts.Length == 2 && parts.All(p => double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
                    return new Point3D(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture), 0);
                ask = "需要点（x,y）。" + prompt;
            }
        }

        static string Format(Point3D p)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", p.X, p.Y);
        }
    }
}
