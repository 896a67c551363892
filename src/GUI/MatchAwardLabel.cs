/*
 * Each time it is enabled, fills the coins and gems labels from the match award for the user's
 * team league. Every frame it turns both particle emitters on or off by the coin emitter's height.
 * Nothing is set when either manager is missing or the user has no team.
 */
using TMPro;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;

namespace Zalvevex.GUI
{
	public class MatchAwardLabel : MonoBehaviour
	{
		[SerializeField] protected TextMeshProUGUI _coinsAwardLabel;
		[SerializeField] protected TextMeshProUGUI _gemsAwardLabel;
		private Transform _particleSystemTransform;
		[SerializeField] protected ParticleSystem _particleSystemCoins;
		[SerializeField] protected ParticleSystem _particleSystemGems;

		private void Awake()
		{
			_particleSystemTransform = _particleSystemCoins.transform;
		}

		private void OnEnable()
		{
			if (!Manager<MatchAwardManager>.HasInstance ||
			    !Manager<TeamManager>.HasInstance ||
			    Manager<TeamManager>.Instance.UserTeam == null)
			{
				return;
			}

			var matchAwards = MatchAwardManager.DetermineMatchAward(true, Manager<TeamManager>.Instance.UserTeam.LeagueId);
		    // Labels are cleared first, so an award list without one kind leaves that label empty
		    // rather than stale.
		    _coinsAwardLabel.text = string.Empty;
		    _gemsAwardLabel.text = string.Empty;
			for (var i = 0; i < matchAwards.Count; i++)
			{
				var award = matchAwards[i];
				if (award is GemsAward)
				{
					_gemsAwardLabel.text = ((GemsAward)award).Amount.ToString();
				}
				else if(award is CoinsAward)
				{
					_coinsAwardLabel.text += ((CoinsAward)award).amount.ToString();
				}
				else
				{
					Debug.LogError("Uknown award type");
				}
			}
		}

		private void Update()
		{
			// Both emitters follow the coin system's world y: they emit below 50 and stop at 50 or
			// above.
			var turnParticlesOn = _particleSystemTransform.position.y < 50f;
			var emission = _particleSystemCoins.emission;
			emission.enabled = turnParticlesOn;
			emission = _particleSystemGems.emission;
			emission.enabled = turnParticlesOn;
		}
	}
}
