namespace ConquerTheWorld.Numbers
{
    /// <summary>
    /// Whether a daily task was done: 0 not yet, 1 done.
    /// </summary>
    public enum YapildiYapilmadi
    {
        yapilmadi = 0,
        yapildi = 1
    }
}
