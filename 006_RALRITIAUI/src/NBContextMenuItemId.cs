/*
 * Identifies context menu items; it holds one member, ContextMenuItem_SetFrameName.
 */
namespace RALRITIA.UI {
    public enum NBContextMenuItemId {
         ContextMenuItem_SetFrameName
    }

}
