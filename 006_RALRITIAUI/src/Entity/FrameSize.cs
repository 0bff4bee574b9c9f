/*
 * Five paper sizes, A0 through A4, numbered 0 to 4.
 */
namespace DormeLix.Presenter.Entity
{
    public enum FrameSize
    {
        A0 = 0,
        A1 = 1,
        A2 = 2,
        A3 = 3,
        A4 = 4
    }
}
