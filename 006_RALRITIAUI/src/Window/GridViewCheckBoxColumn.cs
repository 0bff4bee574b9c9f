/*
 * Provides a DataGridView check box column whose header paints its own box and flips a Checked
 * flag when clicked. It passes the column index and the new state to OnCheckBoxClicked. Header
 * state and row cells are independent; nothing here changes the cells.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RALRITIA.UI.Window
{
    /// <summary>
    /// 勾选列：单元格是勾选框，列头也画一个勾选框（全选）。
    /// 勾选由窗口的单击处理改数据，单元格自身不切换（只读）。
    /// </summary>
    public class GridViewCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public GridViewCheckBoxColumn()
        {
            ReadOnly = true;
            HeaderCell = new DatagridViewCheckBoxHeaderCell();
        }
    }

    /// <summary>
    /// 带勾选框的列头。单击列头时 Checked 取反，并以新状态触发 OnCheckBoxClicked。
    /// </summary>
    public class DatagridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
    {
        private DataGridView _grid;

        public bool Checked { get; set; }

        public event CheckBoxClickedHandler OnCheckBoxClicked;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue,
                errorText, cellStyle, advancedBorderStyle, paintParts);
            // The 13-pixel box is centred using integer halves; for example, a 60 by 23 header
            // puts it at X+23, Y+5.
            var box = new Rectangle(cellBounds.X + (cellBounds.Width - 13) / 2, cellBounds.Y + (cellBounds.Height - 13) / 2, 13, 13);
            ControlPaint.DrawCheckBox(graphics, box, Checked ? ButtonState.Checked : ButtonState.Normal);
        }

        // 列头单击经由表格的 ColumnHeaderMouseClick 得知（Mono 不调用列头单元格自身的鼠标方法）。
        protected override void OnDataGridViewChanged()
        {
            base.OnDataGridViewChanged();
            // Detaching from the previous grid first keeps a single subscription, so a column that
            // is removed and re-added does not toggle twice per click.
            if (_grid != null)
                _grid.ColumnHeaderMouseClick -= Grid_ColumnHeaderMouseClick;
            _grid = DataGridView;
            if (_grid != null)
                _grid.ColumnHeaderMouseClick += Grid_ColumnHeaderMouseClick;
        }

        private void Grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The grid raises this event for every header, so clicks on other columns are ignored.
            if (e.ColumnIndex != ColumnIndex)
                return;
            Checked = !Checked;
            OnCheckBoxClicked?.Invoke(ColumnIndex, Checked);
            // Repaints the column so the header box shows the new state.
            _grid.InvalidateColumn(ColumnIndex);
        }
    }
}
