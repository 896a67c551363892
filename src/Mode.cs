namespace Zalvevex
{
    /// <summary>
    /// Names a game mode in the inspector; ToInstance gives the mode itself.
    /// </summary>
    public enum Mode
    {
        GameStart,
        MainMenu,
        Campaign,
        Endless,
        Contest,
        Customization
    }
}
