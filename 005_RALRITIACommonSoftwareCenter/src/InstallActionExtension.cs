/*
 * Sorts InstallAction values into groups: Install and Upgrade both count as installing, only
 * Uninstall counts as uninstalling, and any other value is false for both.
 */
namespace RALRITIA.Common.SoftwareCenter
{
    public static class InstallActionExtension
    {
        public static bool IsInstall(this InstallAction action)
        {
            return action == InstallAction.Install || action == InstallAction.Upgrade;
        }

        public static bool IsUninstall(this InstallAction action)
        {
            return action == InstallAction.Uninstall;
        }
    }//end class
}//end namespace
