/*
 * Quest that completes as soon as the frenzy level rises; it subscribes to that signal in Init and
 * unsubscribes in RemoveHandlers.
 */
using Zalvevex.Common;

namespace Zalvevex
{
    public class QuestFrenzy : QuestWithAwardImplementation
    {
        public override void Init(QuestSpecification specification)
        {
            base.Init(specification);
            FocusManager.FrenzyLevelIncreased.Add(FocusManager_FrenzyLevelIncreased);
        }

        public override void RemoveHandlers()
        {
            base.RemoveHandlers();
            FocusManager.FrenzyLevelIncreased.Remove(FocusManager_FrenzyLevelIncreased);
        }

        void FocusManager_FrenzyLevelIncreased()
        {
            Completed();
        }
    }
}
