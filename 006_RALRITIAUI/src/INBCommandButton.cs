/*
 * Themed button contract: a fixed button id plus a settable command and parameter.
 */
namespace RALRITIA.UI {
    public interface INBCommandButton : INBThemeItem {
        NBCommandButtonId ButtonId { get; }
        string Command { get; set; }
        object CommandParameter { get; set; }
    }
}
