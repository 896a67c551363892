using System.Collections;
using Zalvevex.Common;
using UnityEngine;


namespace Zalvevex
{

	public class BallFade : MonoBehaviour
	{


		public float delay = 1.5f;

		private void Awake ()
		{
			RoundManager.Finished.Add (HandleRoundFinish);
			StageSkipper.StageSkipped += HandleRoundFinish;
		}

		/// <summary>
		/// Starts the fade in when the round finishes or the stage is skipped
		/// </summary>
		private void HandleRoundFinish ()
		{
			StartCoroutine (Coroutine ());
		}

		/// <summary>
		/// Fades In when the kick has ended
		/// </summary>
		/// <returns>The coroutine.</returns>
		IEnumerator Coroutine ()
		{
			// The delay runs first, then the wait for the kicker to stop, so the fade in never
			// starts sooner than delay seconds.
			yield return new WaitForSeconds (delay);
			yield return new WaitWhile (() => Manager<KickerController>.Instance.IsMoving);
			BallController.Instance.FadeIn ();

		}

	}
}
