/*
 * The base constructor runs first, so a derived form can still override StartPosition in its own
 * constructor.
 */
using System.Windows.Forms;

namespace RALRITIA.UI.Window
{
    /// <summary>
    /// 工具窗口基类：所有工具窗口居中显示。
    /// </summary>
    public class ToolFormBase : Form
    {
        public ToolFormBase()
        {
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
