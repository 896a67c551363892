/*
 * Singleton that plays a random neckTrickFeet clip through its object's SoundPlayer on
 * BalanceTrick; Initialize must run first to fetch the player.
 */
using UnityEngine;
using Zalvevex;
using System.Collections.Generic;

public class KickerSounds : Zalvevex.Common.Manager<KickerSounds>
{
	public List<AudioClip> neckTrickFeet;

	protected Zalvevex.Common.SoundPlayer _soundPlayer;


	protected override void Initialize()
	{
		_soundPlayer = GetComponent<Zalvevex.Common.SoundPlayer>();
	}

	public void BalanceTrick()
	{
		_soundPlayer.PlayRandomClip(neckTrickFeet);
	}

}
