namespace ConquerTheWorld.Helper
{
    /// <summary>
    /// Closes the game, as the player asks on the exit question after Back.
    /// </summary>
    public interface ICloseApplication
    {
        void CloseApplication();
    }
}
