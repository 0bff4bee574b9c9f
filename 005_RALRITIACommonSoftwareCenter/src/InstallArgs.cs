/*
 * Holds the settings for one install-type operation, the InstallAction plus several path strings;
 * it has no behavior, and unset paths stay null.
 */
using System;

namespace RALRITIA.Common.SoftwareCenter
{
    public class InstallArgs
    {
        public InstallAction Action { get; set; }
        public string Path { get; set; }
        public string ErrorLogPath { get; set; }
        public string LogPath { get; set; }
        public string ExecutablePath { get; set; }
        public string RegistryPath { get; set; }
    }//end class
}//end namespace
