/*
 * Provides the shared lifecycle for a download and leaves the actual work to subclasses. Transfer
 * refuses to start again while running, after cancellation or after disposal. It then asks the
 * subclass for the content length, stores it in Size, and calls TransferInternal. Cancellation and
 * disposal set flags under one common lock, and Transfer rechecks those flags between its steps.
 * Offset reports the temp stream's position while a stream is held. GetFileStream creates the
 * target folder and opens the file for writing.
 */
using System;
using System.IO;

namespace RALRITIA.Common.FileTranse
{
    public abstract class DownloadFileBase : IFileTransfer
    {
        internal const Int32 CNS_BlockSize = 4194304;
        protected readonly Object _thrLock = new Object();
        protected FileStream _tempFs;

        long _offset;

        /// <summary>
        /// The finalizer calls the public Dispose only if it was not already called, so the
        /// Disposed event can still be raised from the finalizer thread.
        /// </summary>
        ~DownloadFileBase()
        {
            if (!IsDisposed)
            {
                Dispose();
            }
        }

        #region Protected methods

        protected abstract long GetFileContentLength();
        protected abstract void TransferInternal();

        #endregion

        #region Implementation of IFileTransfer

        public event EventHandler Disposed;

        /// <summary>
        /// 文件名称
        /// </summary>
        public String FileName { get; protected set; }

        public Boolean IsCancellationRequested { get; set; }

        /// <summary>
        /// 获取是否对象已被释放
        /// </summary>
        public Boolean IsDisposed { get; protected set; }

        /// <summary>
        /// 获取是否正在传输
        /// </summary>
        public Boolean IsRunning { get; private set; }

        /// <summary>
        /// 异常续传时的偏移量
        /// </summary>
        public Int64 Offset
        {
            // Reads the live position while a temp stream is set. If that read throws, for example
            // on a closed stream, it falls back to the last assigned offset.
            get
            {
                try
                {
                    if (_tempFs != null)
                    {
                        return _tempFs.Position;
                    }
                    return _offset;
                }
                catch
                {
                    return _offset;
                }
            }
            protected set { _offset = value; }
        }

        public Int64 RealDownload { get; protected set; }

        /// <summary>
        /// 本次传输实际上传的字节数
        /// </summary>
        public Int64 RealUpload { get; protected set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public Int64 Size { get; protected set; }

        /// <summary>
        /// Only sets a flag and stops nothing directly; it does nothing once disposed. The check
        /// inside the lock covers a Dispose racing on another thread.
        /// </summary>
        public virtual void CancelTransfer()
        {
            if (IsDisposed)
            {
                return;
            }
            lock (_thrLock)
            {
                if (IsDisposed)
                {
                    return;
                }
                IsCancellationRequested = true;
            }
        }

        public void Dispose()
        {
            // The virtual overload runs on every call, repeated ones included, and receives the
            // current state so an override can tell a first call from a later one.
            Dispose(IsDisposed);
            if (IsDisposed)
            {
                return;
            }
            lock (_thrLock)
            {
                if (IsDisposed)
                {
                    return;
                }

                //防止资源泄漏，用了try .. catch
                try
                {
                    //停止传输
                    this.CancelTransfer();

                    IsDisposed = true;

                    //事件通知
                    if (Disposed != null)
                    {
                        Disposed(this, EventArgs.Empty);
                    }

                    //可能有些事件未被移除，因为事件本身的调用函数是一个静态函数，在这种情况下，对象完全不相干，只是某个函数的BOB对象。
                    Disposed = null;
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 重置统计静态方法
        /// </summary>
        public void ResetStatics()
        {
            RealUpload = 0;
            RealDownload = 0;
        }

        public override String ToString()
        {
            return String.Format("{0}-{1}|FileName:{2}|IsDisposed:{3}", GetType().Name, GetHashCode(), this.FileName, this.IsDisposed);
        }

        /// <summary>
        /// 开始传输
        /// </summary>
        public void Transfer()
        {
            // This check is unlocked and quick; the repeated checks inside the lock decide for
            // certain, so only one caller goes on.
            if (this.IsRunning)
            {
                return;
            }
            lock (_thrLock)
            {
                //为了保证是单一传输
                if (this.IsRunning)
                {
                    return;
                }
                if (this.IsDisposed)
                {
                    return;
                }
                if (this.IsCancellationRequested)
                {
                    return;
                }
                // Set inside the lock, so a second caller sees it and returns.
                this.IsRunning = true;
            }
            // Flags are checked again before and after the length query, because Cancel or Dispose
            // may run on another thread while this one is outside the lock.
            try
            {
                if (IsDisposed)
                {
                    return;
                }
                if (IsCancellationRequested)
                {
                    return;
                }

                Size = GetFileContentLength();

                if (IsDisposed)
                {
                    return;
                }
                if (IsCancellationRequested)
                {
                    return;
                }

                TransferInternal();
            }
            finally
            {
                // Reset in finally so that an exception from a subclass still lets Transfer run
                // again later.
                this.IsRunning = false;
            }
        }

        #endregion

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="isDisposed">是否已经被释放</param>
        protected virtual void Dispose(Boolean isDisposed)
        {
            // do nothing.
        }

        /// <summary>
        /// 获取一个文件流用于写入数据
        /// </summary>
        /// <returns></returns>
        protected virtual FileStream GetFileStream()
        {
            //创建文件夹
            String dirName = Path.GetDirectoryName(FileName);
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }

            //此种方式将会具有独占性
            var fs = File.Open(FileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
            // OpenOrCreate keeps existing bytes, and with the position at 0 writing overwrites
            // from the start instead of appending. FileShare.Read lets others read the file but
            // not write to it.
            fs.Seek(0, SeekOrigin.Begin);

            return fs;
        }
    }
}
