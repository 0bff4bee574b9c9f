/*
 * Stored in NBSettings as PlotListSortColumn; SortOrder is the Windows Forms enum, which includes
 * None.
 */
namespace DormeLix.Presenter.Entity
{
    using System.Windows.Forms;

    /// <summary>
    ///     打印列表的排序列
    /// </summary>
    public class ColumnSortEntity
    {
        public string Name { get; set; }

        public SortOrder SortOrder { get; set; }
    }
}
