namespace DormeLix.Presenter.Entity
{
    /// <summary>
    ///     读取图框的进度回调；回调抛出异常即中止读取
    /// </summary>
    public delegate void FrameReadProgress(FrameReadProgressEventArgs args);

    public class FrameReadProgressEventArgs : System.EventArgs
    {
        /// <summary>
        /// The object being read, out of Totle objects.
        /// </summary>
        public int CurrentIndex { get; set; }

        public int Totle { get; set; }

        /// <summary>
        /// Frames found so far.
        /// </summary>
        public int ReadedCount { get; set; }
    }
}
