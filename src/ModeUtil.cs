/*
 * ToInstance maps each Mode value to the Instance of its GameMode type; for example, Mode.Endless
 * gives GameMode<EndlessMode>.Instance.
 */
namespace Zalvevex
{
    public static class ModeUtil
    {
        /// <summary>
        /// Null while that mode has not been initialized.
        /// </summary>
        public static GameMode ToInstance(this Mode mode)
        {
            switch (mode)
            {
                case Mode.GameStart:
                    return GameMode<GameStartMode>.Instance;
                case Mode.MainMenu:
                    return GameMode<MainMenuMode>.Instance;
                case Mode.Campaign:
                    return GameMode<CampaignMode>.Instance;
                case Mode.Endless:
                    return GameMode<EndlessMode>.Instance;
                case Mode.Contest:
                    return GameMode<ContestMode>.Instance;
                case Mode.Customization:
                    return GameMode<CustomizationMode>.Instance;
                // Any Mode value without a case here also gives null, so a new mode needs its own
                // case.
                default:
                    return null;
            }
        }
    }
}
