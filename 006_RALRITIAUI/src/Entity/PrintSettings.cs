/*
 * Padding is the Windows Forms struct, so sides that are never set are zero.
 */
namespace DormeLix.Presenter.Entity
{
    using System.Windows.Forms;

    /// <summary>
    ///     打印设置：页边距（毫米）
    /// </summary>
    public class PrintSettings
    {
        public Padding Padding { get; set; }
    }
}
