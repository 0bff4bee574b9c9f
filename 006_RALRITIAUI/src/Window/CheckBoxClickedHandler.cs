/*
 * Callback signature taking a column index and a check box state flag.
 */
using System.Windows.Forms;

namespace RALRITIA.UI.Window {
    public delegate void CheckBoxClickedHandler(int columnIndex, bool state);
}
