/*
 * The two theme choices, Dark (value 0) and Light (value 1).
 */
namespace RALRITIA.UI {
    public enum NBTheme {
        Dark , Light
    }
}
