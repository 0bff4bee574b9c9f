/*
 * Nine numbered values, Zero through Eight, each equal to its number.
 */
namespace DormeLix.Presenter.Entity
{
    public enum FrameExtent
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8
    }
}
