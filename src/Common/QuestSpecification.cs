using System;

namespace Zalvevex.Common
{
    /// <summary>
    /// One kind of quest the quest manager can hand out.
    /// </summary>
    [Serializable]
    public class QuestSpecification
    {
        /// <summary>
        /// Full name of the QuestImplementation class, for example "Zalvevex.QuestCombo".
        /// </summary>
        public string type;

        /// <summary>
        /// Read by the quest as it likes, for example the number of tricks; may be empty.
        /// </summary>
        public string param;

        /// <summary>
        /// Localization code of the description; the quest may put its goal in {0}.
        /// </summary>
        public string description;

        /// <summary>
        /// Class name of the award for completing it (see AwardUtils) and its amount.
        /// </summary>
        public string award;
        public int awardAmount;
    }
}
