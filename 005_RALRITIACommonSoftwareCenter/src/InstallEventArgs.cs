/*
 * Carries progress for one app's install action: the action, the app id, percent, status, a
 * finished flag and an error message. Abort marks the operation finished at 100 percent with an
 * error, and Copy and CopyTo take a snapshot of the values into another instance.
 */
using System;
using System.Collections.Generic;

namespace RALRITIA.Common.SoftwareCenter
{
    public class InstallEventArgs : EventArgs 
    {
        public InstallEventArgs()
        {
        }

        public InstallEventArgs(string appId, InstallAction action)
        {
            AppId = appId;
            Action = action;
        }

        public InstallAction Action { get; set; }
        public string AppId { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// Derived from the message alone, so a null or empty Error means no error, even after
        /// Abort.
        /// </summary>
        public bool HasError { get { return !string.IsNullOrEmpty(Error); } }
        public bool Finished { get; set; }
        public int Percent { get; set; }
        public AppStatus Status { get; set; }

        public InstallEventArgs Copy
        {
            get
            {
                InstallEventArgs e = new InstallEventArgs();
                this.CopyTo(e);
                return e;
            }
        }

        public void Abort(string error)
        {
            Finished = true;
            Percent = 100;
            Error = error;
        }

        /// <summary>
        /// A null destination is ignored, and HasError carries over because it follows from Error.
        /// </summary>
        public void CopyTo(InstallEventArgs destinate)
        {
            if (destinate != null)
            {
                destinate.Action = Action;
                destinate.AppId = AppId;
                destinate.Error = Error;
                destinate.Finished = Finished;
                destinate.Percent = Percent;
                destinate.Status = Status;
            }
        }
    }//end class
}
