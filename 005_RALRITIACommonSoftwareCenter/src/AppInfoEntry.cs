using System;
using System.IO;

namespace RALRITIA.Common.SoftwareCenter
{
    public class AppInfoEntry
    {
        /// <summary>
        /// Unique Id of app.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Display name of app.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The description of app.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Installed version.
        /// </summary>
        public string InstalledVersion { get; set; }
        /// <summary>
        /// Version of App. If it is different with <seealso cref="InstalledVersion"/>, 
        /// then it has a new version.
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// LogoUrl.
        /// </summary>
        public string LogoUrl { get; set; }
        /// <summary>
        /// Installation status.
        /// </summary>
        public AppStatus Status { get; set; }
        /// <summary>
        /// Whether the app is disabled.
        /// </summary>
        public bool Disabled { get; set; }
        /// <summary>
        /// Path of installation executable file.
        /// </summary>
        public string InstallerPath { get; set; }
        /// <summary>
        /// Path of uninstallation executable file.
        /// </summary>
        public string UninstallerPath { get; set; }
        /// <summary>
        /// The time the entry created.
        /// </summary>
        public DateTime CreationTime { get; set; }
        /// <summary>
        /// LastModify time.
        /// </summary>
        public DateTime LastModify { get; set; }
        /// <summary>
        /// Downloading Url.
        /// </summary>
        public string DownloadUrl { get; set; }
        /// <summary>
        /// Version of release that user had ever seen.
        /// <remarks>If Version != RedDot, show red dot hint.</remarks>
        /// </summary>
        public string RedDotVersion { get; set; }
        public string InstallerTempDownLoadPath { get; set; }

        public bool NeedUpdate(Version version)
        {
            Version remote = new Version(RemoteVersion.Major, RemoteVersion.Minor, Math.Max(RemoteVersion.Build, 0));
            Version local = new Version(version.Major, version.Minor, Math.Max(version.Build, 0));
            return local < remote;
        }

        /// <summary>
        /// Parsed on every read; throws if Version is null or not a valid version string.
        /// </summary>
        public Version RemoteVersion { get { return new Version(Version); } }

        /// <summary>
        /// Each read builds a new entry through CopyTo.
        /// </summary>
        public AppInfoEntry Copy
        {
            get
            {
                var e = new AppInfoEntry();
                CopyTo(e);
                return e;
            }
        }

        /// <summary>
        /// Check if this app is actual installed in 
        /// local computer.
        /// </summary>
        public bool SeemsInstalled
        {
            get
            {
                // Both paths must be set and both files present; an entry with only an installer
                // file counts as not installed.
                return !string.IsNullOrEmpty(InstallerPath) && !string.IsNullOrEmpty(UninstallerPath)
                    && File.Exists(InstallerPath) && File.Exists(UninstallerPath);
            }
        }

        /// <summary>
        /// If this app has a different release version which the user had ever seen.
        /// </summary>
        public bool HasRedDot
        { get { return !string.Equals(Version, RedDotVersion, StringComparison.OrdinalIgnoreCase) && SeemsInstalled; } }

        /// <summary>
        /// RedDotVersion and InstallerTempDownLoadPath are not copied, so a copy has them null.
        /// </summary>
        public void CopyTo(AppInfoEntry entry)
        {
            entry.CreationTime = this.CreationTime;
            entry.Description = this.Description;
            entry.Disabled = Disabled;
            entry.DownloadUrl = DownloadUrl;
            entry.Id = Id;
            entry.InstalledVersion = this.InstalledVersion;
            entry.InstallerPath = this.InstallerPath;
            entry.LastModify = this.LastModify;
            entry.LogoUrl = this.LogoUrl;
            entry.Name = this.Name;
            entry.Status = this.Status;
            entry.UninstallerPath = this.UninstallerPath;
            entry.Version = this.Version;
        }

        /// <summary>
        /// Any textual difference between InstalledVersion and Version, ignoring case, counts as
        /// upgradable, even when the installed one is higher. An installed entry with both versions
        /// null counts as Installed.
        /// </summary>
        public void ComputeStatus()
        {
            if (SeemsInstalled)
            {
                if (!string.Equals(InstalledVersion, Version, StringComparison.OrdinalIgnoreCase))
                {
                    Status = AppStatus.Upgradable;
                }
                else
                {
                    Status = AppStatus.Installed;
                }
            }
            else
            {
                Status = AppStatus.NotInstall;
            }
        }

        /// <summary>
        /// Sets only the in-progress status; any other action leaves Status unchanged.
        /// </summary>
        public void BeginAction(InstallAction action)
        {
            switch (action)
            {
                case InstallAction.Install:
                    Status = AppStatus.Installing;
                    return;
                case InstallAction.Uninstall:
                    Status = AppStatus.Uninstalling;
                    return;
                case InstallAction.Upgrade:
                    Status = AppStatus.Upgrading;
                    return;
                default:
                    return;
            }
        }
    }
}//end RALRITIA.Common.SoftwareCenter
