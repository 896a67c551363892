/*
 * Serializable tutorial lists with lookups: List.Find returns the first script matching a trick
 * hash, or the first step matching an id, and the default value when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace Zalvevex
{
	[Serializable]
	public class TrickScriptConfig
	{
		public List<TutorialScript> tutorialScripts;

		public TutorialScript GetTutorialScript(int trickHash)
		{
			return tutorialScripts.Find(s => s.trickHash == trickHash);
		}
	}

	[Serializable]
	public class OnboardingConfig
	{
		public List<GameplayTutorialStep> gameplaySteps;

		public GameplayTutorialStep GetStepById(string stepId)
		{
			return gameplaySteps.Find(s => s.stepId == stepId);
		}
	}
}
