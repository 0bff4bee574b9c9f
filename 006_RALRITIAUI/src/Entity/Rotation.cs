namespace RALRITIA.UI.Entity
{
    /// <summary>
    /// Each value counts quarter turns. FrameBlock and TextDataHelper accept only these four
    /// values.
    /// </summary>
    public enum Rotation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3
    }
}
