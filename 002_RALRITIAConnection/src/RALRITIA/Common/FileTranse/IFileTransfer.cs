/*
 * Declares two transfer contracts that are not linked by inheritance. Both expose offset, size,
 * file name, running state, Transfer and CancelTransfer. IFileTransfer adds disposal tracking,
 * upload and download byte counters and ResetStatics, while ITransfer adds a URL.
 */
using System;

namespace RALRITIA.Common.FileTranse
{
    /// <summary>
    /// 文件传输接口
    /// </summary>
    public interface IFileTransfer : IDisposable
    {
        string FileName { get; }
        long Offset { get; }
        long RealUpload { get; }
        long RealDownload { get; }
        bool IsDisposed { get; }
        long Size { get; }
        bool IsRunning { get; }
        event EventHandler Disposed;
        void Transfer();
        void CancelTransfer();
        void ResetStatics();
    }

    /// <summary>
    /// 传输接口
    /// </summary>
    public interface ITransfer
    {
        long Offset { get; }
        long Size { get; }
        string URL { get; }
        string FileName { get; }
        bool IsRunning { get; }
        void Transfer();
        void CancelTransfer();
    }
}
