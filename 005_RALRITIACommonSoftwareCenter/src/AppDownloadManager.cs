/*
 * Starts file downloads through a caller-supplied factory, tracks each one under a fresh Guid, and
 * lets callers look it up or cancel it by that id. Download asks TransferCreator for an ITransfer,
 * wraps it in a TransferWraper, stores it, and then runs it either on the calling thread or on a
 * thread-pool worker. In async mode the caller waits briefly, until the transfer reports a nonzero
 * size, is canceled, or about two seconds pass. TransferCreator must be set before Download, or
 * nothing is created and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using FrameworkPatch.Delegates;
using RALRITIA.Common.FileTranse;

namespace RALRITIA.Common.SoftwareCenter
{
    public class AppDownloadManager
    {
        /// <summary>
        /// TransferCreator (RawUrl, LocalPath)
        /// </summary>
        public FrameworkPatch.Delegates.Func<string, string, ITransfer> TransferCreator { get; set; }
        /// <summary>
        /// Keyed by the Guid made in Download; each wrapper's TaskId holds the same Guid as a
        /// string.
        /// </summary>
        private readonly SortedDictionary<Guid, TransferWraper> _transfers = new SortedDictionary<Guid, TransferWraper>();

        public TransferWraper this[Guid id]
        {
            // Returns null for an unknown id instead of throwing, which lets CancelDownload ignore
            // ids it does not know.
            get
            {
                TransferWraper wraper = null;
                if (_transfers.ContainsKey(id))
                {
                    wraper = _transfers[id];
                }
                return wraper;
            }
        }

        public void CancelDownload(Guid taskId)
        {
            var item = this[taskId];
            if (item != null)
            {
                item.CancelTransfer();
            }
        }

        public TransferWraper Download(string url, string localPath, bool asyncMode)
        {
            Guid taskId = Guid.Empty;
            ITransfer transfer = CreateTransfer(url, localPath);
            TransferWraper wraper = null;

            if (transfer != null)
            {
                taskId = Guid.NewGuid();
                wraper = new TransferWraper(taskId.ToString(), transfer) { RawUrl = url };
                _transfers[taskId] = wraper;
                if (asyncMode)
                {
                    // The worker runs the whole transfer, so Download returns before it completes.
                    ThreadPool.QueueUserWorkItem(o => wraper.Download());

                    int spinWait = 0;
                    // spinWait is compared before it increments, so there are at most 40 polls of
                    // 50 ms, about 2 s; a failing transfer sets Canceled and ends the wait early,
                    // and the returned wrapper may still show Size 0.
                    while (wraper.Transfer.Size == 0 
                        && spinWait++ < 40 
                        && !wraper.Canceled)
                    {
                        Thread.Sleep(50);
                    }
                }
                else
                {
                    wraper.Download();
                }
            }

            return wraper;
        }

        private ITransfer CreateTransfer(string url, string localPath)
        {
            // With no factory this returns null, so Download stores nothing and returns null.
            return TransferCreator == null ? null : TransferCreator(url, localPath);
          }

        public class TransferWraper
        {
            public TransferWraper(string id, ITransfer transfer)
            {
                TaskId = id;
                Transfer = transfer;
            }

            public string TaskId { get; private set; }
            public ITransfer Transfer { get; private set; }
            public bool Started { get; private set; }
            public bool Canceled { get; private set; }
            public bool Success 
            { get { return Started && !Canceled && !Transfer.IsRunning && Transfer.Size == Transfer.Offset; } }
            public string RawUrl { get; set; }

            public void Download()
            {
                Started = true;
                try
                {
                    Transfer.Transfer();
                }
                catch (Exception)
                {
                    // Any exception from the transfer is swallowed and recorded as Canceled, which
                    // makes Success false and stops the async wait loop.
                    Canceled = true;
                }
            }

            public void CancelTransfer()
            {
                // The flag is set before the transfer is told to stop, so Success is false and
                // waiters exit even if the stop call throws.
                Canceled = true;
                Transfer.CancelTransfer();
            }
        }
    }//end AppDownloadManager
}//end RALRITIA.Common.SoftwareCenter
