namespace DormeLix.Presenter.Interface
{
    using System.Collections.Generic;
    using DormeLix.Presenter.Entity;

    public interface ISmartFrame
    {
        /// <summary>
        /// Turns rectangles of the drawing that match a frame of FrameCollection.Instance at some
        /// scale into frame blocks. Returns frame id to the number inserted.
        /// </summary>
        SortedList<decimal, int> SmartInsertFrame(FrameReadProgress progress);
    }
}
