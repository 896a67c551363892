/*
 * Saves the meta context's gameplay tutorial step component under the key
 * EnterGameplayTutorialSystem restores it from.
 */
using Zalvevex.Common;

namespace Zalvevex
{
	public class SaveGameplayTutorialStepSystem : SaveComponentSystem<MetaEntity>
	{
		public SaveGameplayTutorialStepSystem(Contexts contexts) : base(contexts, contexts.meta, "elmevex.gameplaytutorial.step")
		{
		}

		protected override int GetComponentIDX()
		{
			return MetaComponentsLookup.GameplayTutorialStep;
		}
	}
}
