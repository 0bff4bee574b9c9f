/*
 * Downloads a file over HTTP into a local path and resumes from the bytes the local file already
 * holds. NOSFileInfo holds a remote file's URL, local name and length and hash metadata. Its
 * constructor overload feeds NosHttpDownloadFile with Url, FileName and TranLength.
 * TransferInternal opens the local file at its end through GetFileStream and takes its length as
 * the starting Offset. It then sends requests built by GetRequest, each with a Range header from
 * that offset, and appends blocks until Offset reaches Size. Offset, Size, and the cancellation
 * and disposal flags polled by the loops come from DownloadFileBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RALRITIA.Common.FileTranse;
using RALRITIA.Common;
using System.Net;

namespace RALRITIA.Connection.FileTranse
{
    /// <summary>
    /// The constructor sets only Url and FileName; the length, hash, token, project and path
    /// properties keep their defaults until assigned.
    /// </summary>
    [Serializable]
    public class NOSFileInfo
    {
        public NOSFileInfo(string url, string fileName)
        {
            this.Url = url;
            this.FileName = fileName;
        }

        public long DestinationLength { get; set; }
        public string DestinationMD5 { get; set; }
        public string FileName { get; set; }
        public string NosObject { get; set; }
        public string NosToken { get; set; }
        public string PrjId { get; set; }
        public string RealLocalPath { get; set; }
        public long TranLength { get; set; }
        public string TranMD5 { get; set; }
        public string Url { get; set; }

        /// <summary>
        /// The hash code tells instances apart in log lines. NosObject, NosToken, FileName and
        /// RealLocalPath are not included.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}-{1}|Url:{2}|TranLength:{3}|TranMD5:{4}|DestinationLength:{5}|DestinationMD5:{6}|PrjId:{7}",
                GetType().Name, this.GetHashCode(),
                Url, TranLength, TranMD5, DestinationLength, DestinationMD5, PrjId);
        }
    }

    public class NosHttpDownloadFile : DownloadFileBase, ITransfer
    {
        private static string _enabledGzip = string.Empty;
        /// <summary>
        /// 0x14000 is 81920 bytes, the size of the read buffer allocated for each response.
        /// </summary>
        public const int CNS_DefaultBlockSize = 0x14000;
        public const int CNS_DefaultContinueTimeout = 350;
        public const int CNS_DefaultReadWriteTimeOut = 300000;
        public const int CNS_DefaultTimeOut = 100000;
        public const int CNS_MaxTryTime = 10;
        private int _blockSize = CNS_DefaultBlockSize;
        private int _continueTimeout = CNS_DefaultContinueTimeout;
        private int _maxTryTime = CNS_MaxTryTime;
        private int _readWriteTimeOut = CNS_DefaultReadWriteTimeOut;
        private int _timeOut = CNS_DefaultTimeOut;

        /// <summary>
        /// MaxTryTime goes through its setter, so any value below 3 is raised to 3.
        /// </summary>
        public NosHttpDownloadFile(string url, string fileName, long size)
        {
            this.URL = url;
            base.FileName = fileName;
            this.MaxTryTime = CNS_MaxTryTime;
            base.Size = size;
        }

        public NosHttpDownloadFile(string url, string fileName, long size, string md5, string realLocal)
            : this(url, fileName, size)
        {

        }

        public NosHttpDownloadFile(string url, string fileName, long size, string md5)
            : this(url, fileName, size, md5, string.Empty)
        {
        }

        /// <summary>
        /// TranLength becomes the expected Size, so the final completeness check compares the
        /// download against it.
        /// </summary>
        public NosHttpDownloadFile(NOSFileInfo info)
            : this(info.Url, info.FileName, info.TranLength, info.TranMD5, info.RealLocalPath)
        {
        }

        /// <summary>
        /// Sends an unranged request only to read ContentLength from the response headers;
        /// ContentLength is -1 if the server sends none. The finally block aborts the request so
        /// the body is not downloaded.
        /// </summary>
        protected override long GetFileContentLength()
        {
            HttpWebRequest request = null;
            try
            {
                request = this.GetRequest();
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.ContentLength;
                }
            }
            finally
            {
                if (request != null)
                {
                    request.Abort();
                }
            }
        }

        /// <summary>
        /// An existing file is opened for writing and positioned at its end, so its current length
        /// becomes the resume offset. FileShare.Read lets other readers open the file while it is
        /// being written.
        /// </summary>
        protected override FileStream GetFileStream()
        {
            FileStream fileStream = null;
            if (File.Exists(FileName))
            {
                fileStream = File.Open(base.FileName, FileMode.Open, FileAccess.Write, FileShare.Read);
                fileStream.Seek(fileStream.Length, SeekOrigin.Begin);
            }
            else
            {
                string dirPath = System.IO.Path.GetDirectoryName(FileName);
                // GetDirectoryName returns an empty string for a bare file name, and then the file
                // is created in the current directory.
                if (!string.IsNullOrEmpty(dirPath) && !System.IO.Directory.Exists(dirPath))
                {
                    System.IO.Directory.CreateDirectory(dirPath);
                }
                fileStream = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.Read);
            }
            return fileStream;
        }

        /// <summary>
        /// A new request is built for every attempt, so each request carries the current timeouts.
        /// </summary>
        private HttpWebRequest GetRequest()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this.URL);
            request.ReadWriteTimeout = this.ReadWriteTimeOut;
            request.Timeout = this.TimeOut;
            if (EnabledGzip)
            {
                request.AutomaticDecompression = System.Net.DecompressionMethods.GZip;
            }
            return request;
        }

        protected override void TransferInternal()
        {
            // Disposal is checked again under _thrLock so the check is ordered with code that
            // locks the same object.
            if (this.IsDisposed) return;
            lock (_thrLock)
            {
                if (this.IsDisposed) return;
            }
            using (FileStream fileStream = this.GetFileStream())
            {
                // _tempFs exposes the open stream to base-class members while the transfer runs.
                // The finally block below clears it.
                _tempFs = fileStream;
                if (this.IsDisposed || this.IsCancellationRequested) return;
                base.Offset = _tempFs.Position;
                // Example with Size 1000: a 400-byte local file resumes at 400; a 1000-byte file
                // skips the request loop entirely; a 1200-byte file throws.
                if (base.Offset > 0)
                {
                    if (base.Offset < base.Size)
                    {
                        Logger.Default.InfoFormat("从{0}字节开始断点续传，文件：{1}", base.Offset, FileName);
                    }
                    else if (base.Offset == base.Size)
                    {
                        Logger.Default.InfoFormat("指定文件已下载完成，无需重复下载，文件：{0}", FileName);
                    }
                    else
                    {
                        throw new Exception(string.Format("本地文件已存在，且大小超过待下载文件（{0}/{1}），请检查本地路径是否正确", Size, base.Offset));
                    }
                }
                HttpWebRequest webRequest = null;
                try
                {
                    // Allows at most 5 requests. Each one resumes from the current Offset, so if a
                    // connection ends after 600 of 1000 bytes, the next request asks for bytes 600
                    // onward.
                    int tryTimeLeft = 5;
                    while (base.Offset < base.Size && tryTimeLeft > 0)
                    {
                        tryTimeLeft--;
                        webRequest = this.GetRequest();
                        if (base.IsDisposed) return;
                        if (base.IsCancellationRequested) return;
                        if (base.Offset > 0)
                        {
                            // AddRange(long) sends "Range: bytes=Offset-", which asks for
                            // everything from Offset to the end.
                            webRequest.AddRange(base.Offset);
                        }
                        if (this.IsDisposed || this.IsCancellationRequested) return;
                        using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                        {
                            if (base.IsDisposed) return;
                            if (base.IsCancellationRequested) return;
                            if (base.Offset > 0 && webResponse.StatusCode != HttpStatusCode.PartialContent)
                            {
                                // The server ignored the range and sends the whole file: it is
                                // written again from byte 0.
                                fileStream.SetLength(0);
                                base.Offset = 0;
                            }
                            using (var responseStream = webResponse.GetResponseStream())
                            {
                                if (this.IsDisposed || this.IsCancellationRequested) return;
                                int count = 0;
                                byte[] buffer = new byte[this.BlockSize];
                                int sz = 0;
                                while (!base.IsDisposed && !base.IsCancellationRequested && base.Offset < base.Size)
                                {
                                    // A read of 0 means the server ended the body. If the file is
                                    // still short, the outer loop tries another request.
                                    sz = responseStream.Read(buffer, 0, buffer.Length);
                                    if (sz == 0) break;
                                    fileStream.Write(buffer, 0, sz);
                                    fileStream.Flush();
                                    base.Offset += sz;
                                    count++;
                                    // Sleeps 1 ms every 5 blocks, which is about 400 KB at the
                                    // default block size.
                                    if (count % 5 == 0)
                                    {
                                        System.Threading.Thread.Sleep(1);
                                    }
                                }
                                fileStream.Flush();
                                // Offset is reset to the real file length, so the next Range
                                // header matches the bytes actually on disk.
                                base.Offset = fileStream.Length;
                                webResponse.Close();
                            }
                        }
                    }
                }
                finally
                {
                    _tempFs = null;
                    // Aborting the last request releases its connection whether the loop finished,
                    // returned or threw.
                    if (webRequest != null)
                        webRequest.Abort();
                }
            }

            // Cancellation or disposal ends the call without an exception, even when the file is
            // incomplete.
            if (this.IsDisposed || this.IsCancellationRequested) return;
            // Reached when all 5 attempts left the file short. The message reports the total and
            // the downloaded byte counts.
            if (base.Offset != base.Size)
            {
                throw new Exception(string.Format("文件下载失败：总共{0}字节，已下载{1}字节", Size, base.Offset));
            }
        }

        /// <summary>
        /// True only when the static field holds exactly "1"; GetRequest then enables GZip
        /// decompression on each request.
        /// </summary>
        public static bool EnabledGzip
        {
            get
            {
                return _enabledGzip == "1";
            }
        }

        public int BlockSize
        {
            get
            {
                return this._blockSize;
            }
            set
            {
                // The floor is 1024 bytes, so a zero or negative value still gives a usable
                // buffer.
                this._blockSize = Math.Max(value, 0x400);
            }
        }

        public long BreakpointOffset { get; private set; }

        public int ContinueTimeout
        {
            get
            {
                return this._continueTimeout;
            }
            set
            {
                // Values below 100 are raised to 100.
                this._continueTimeout = Math.Max(value, 100);
            }
        }

        public bool FromBreakpoint { get; private set; }

        public int MaxTryTime
        {
            get
            {
                return this._maxTryTime;
            }
            set
            {
                // Values below 3 are raised to 3.
                this._maxTryTime = Math.Max(value, 3);
            }
        }

        public int ReadWriteTimeOut
        {
            get
            {
                return this._readWriteTimeOut;
            }
            set
            {
                // The floor is 0x1388, which is 5000 ms, applied as the request's
                // ReadWriteTimeout.
                this._readWriteTimeOut = Math.Max(value, 0x1388);
            }
        }

        public int TimeOut
        {
            get
            {
                return this._timeOut;
            }
            set
            {
                // The floor is 0x7d0, which is 2000 ms, applied as the request's Timeout.
                this._timeOut = Math.Max(value, 0x7d0);
            }
        }

        public string URL { get; private set; }

    }
}
