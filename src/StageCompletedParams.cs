namespace Zalvevex
{
    /// <summary>
    /// What CampaignMode.StageCompleted reports about the stage just completed.
    /// </summary>
    public struct StageCompletedParams
    {
        public StageScript stage;
        public bool isPerfect;
        public bool isFirstCompletition;
        public bool isFirstPerfect;
        /// <summary>
        /// Perfect tricks over the stage's tricks, from 0 to 1.
        /// </summary>
        public float perfectRatio;
    }
}
