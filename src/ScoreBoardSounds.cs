/*
 * Singleton that plays scoreboard fade-in and whoosh in/out clips through the SoundPlayer on its
 * object, which Initialize fetches and each method needs.
 */
using UnityEngine;
using Zalvevex;

public class ScoreBoardSounds : Zalvevex.Common.Manager<ScoreBoardSounds>
{
	
	public AudioClip fadeInSound;
	public AudioClip whooshIn;
	public AudioClip whooshOut;

	protected Zalvevex.Common.SoundPlayer _soundPlayer;


	protected override void Initialize()
	{
		_soundPlayer = GetComponent<Zalvevex.Common.SoundPlayer>();
	}

	public void OnFadeIn()
	{
		_soundPlayer.PlayClip(fadeInSound);
	}

	public void WhooshIn()
	{
		_soundPlayer.PlayClip(whooshIn);

	}

	public void WhooshOut()
	{
		_soundPlayer.PlayClip(whooshOut);


	}
}
