/*
 * The address is read from NBSessionContext.GetWebURL once, when the form is constructed, and is
 * not refreshed while the form stays open.
 */
using System.Windows.Forms;
using RALRITIA.Connection;

namespace RALRITIA.UI.Window
{
    /// <summary>
    /// 分享给好友：显示产品网址，供用户复制。
    /// </summary>
    public class ShareForm : ToolFormBase
    {
        public ShareForm()
        {
            Text = "分享给好友";
            ClientSize = new System.Drawing.Size(420, 80);
            var label = new Label { Text = "复制下面的网址发给好友：", Left = 10, Top = 12, AutoSize = true };
            var url = new TextBox { Name = "textBox_url", ReadOnly = true, Left = 10, Top = 40, Width = 400, Text = NBSessionContext.GetWebURL() };
            Controls.Add(label);
            Controls.Add(url);
        }
    }
}
