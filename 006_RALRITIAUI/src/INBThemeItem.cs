namespace RALRITIA.UI {
    /// <summary>
    /// Implementers register with the theme manager, unregister when discarded, and re-render on
    /// ApplyTheme.
    /// </summary>
    public interface INBThemeItem {
        /// <summary>
        /// 加入到主题的ThemeManager中
        /// </summary>
        void AddToThemeManager();

        /// <summary>
        /// 从主题的ThemeManager中移除
        /// </summary>
        void RemoveFromThemeManager();

        /// <summary>
        /// 应用当前主题
        /// </summary>
        void ApplyTheme();
    }
}
