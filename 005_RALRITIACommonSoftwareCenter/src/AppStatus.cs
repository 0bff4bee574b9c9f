namespace RALRITIA.Common.SoftwareCenter
{
    /// <summary>
    /// 应用程序状态
    /// </summary>
    public enum AppStatus
    {
        /// <summary>
        /// NotInstall is 0, so an unset AppStatus reads as not installed.
        /// </summary>
        NotInstall, // 未安装
        Installing, // 安装中
        Installed, // 已安装
        Upgradable, // 可更新
        Uninstalling, // 卸载中
        Upgrading, // 更新中
        Downloading, // 下载中
    }
}
