namespace RALRITIA.Common.SoftwareCenter
{
    /// <summary>
    /// 安装动作类型
    /// </summary>
    public enum InstallAction
    {
        /// <summary>
        /// 无动作
        /// </summary>
        NoAction,
        /// <summary>
        /// 安装
        /// </summary>
        Install,
        /// <summary>
        /// 卸载
        /// </summary>
        Uninstall,
        /// <summary>
        /// 升级
        /// </summary>
        Upgrade,
    }
}
