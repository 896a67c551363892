/*
 * Saves the meta context's onboarding state component under its own storage key through the shared
 * base system.
 */
using Zalvevex.Common;

namespace Zalvevex
{
	public class SaveOnboardingStateSystem : SaveComponentSystem<MetaEntity>
	{
		public SaveOnboardingStateSystem(Contexts contexts) : base(contexts, contexts.meta, "elmevex.onboardingState")
		{
		}

		protected override int GetComponentIDX()
		{
			return MetaComponentsLookup.OnboardingState;
		}
	}
}
