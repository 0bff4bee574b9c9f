/*
 * Quarter-turn orientations; FrameBlock and TextDataHelper switch on all four.
 */
namespace DormeLix.Presenter.Entity
{
    public enum Rotation
    {
        Angle0 = 0,
        Angle90 = 1,
        Angle180 = 2,
        Angle270 = 3
    }
}
