/*
 * Plays the game's music and sound effects from one object that survives scene loads. Awake keeps
 * the first copy as _instance and destroys any later one, so callers always reach the same sources
 * through Sounds._instance. The music methods swap the clip on the music source and loop it. Every
 * effect method passes its own clip through playEffect, which checks the sound toggle and the
 * clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sound player that lasts across scenes (it sits in the Login scene): menu and game music on
/// <c>audio</c>, one-shot effects on <c>effectAudio</c>. Effects play only while Globals.isSound is
/// on, music only while Globals.isMusic is on (both toggled in Settings).
/// </summary>
public class Sounds : MonoBehaviour {

	/// <summary>
	/// Set in Awake by the first copy only; a later copy is destroyed before it can replace it.
	/// </summary>
	public static Sounds _instance;

	// Music source (Login tests audio.isPlaying before starting the menu music).
	public AudioSource audio;
	/// <summary>
	/// Effects use PlayOneShot on this separate source, so they can overlap each other without
	/// cutting the music playing on audio.
	/// </summary>
	public AudioSource effectAudio;

	/// <summary>
	/// Clips are set in the inspector; an effect clip left null is skipped by playEffect, so it
	/// plays nothing.
	/// </summary>
	public AudioClip menuMusic;
	public AudioClip gameMusic;
	public AudioClip TrafficfineSound;
	public AudioClip actionCardReturnerSound;
	public AudioClip buttonPressSound;
	public AudioClip cardPassPressSound;
	public AudioClip cardPickUpSound;
	public AudioClip cardShuffleSound;
	public AudioClip cardThiefSound;
	public AudioClip cardWinSound;
	public AudioClip charityDonationSound;
	public AudioClip dealBreakerSound;
	public AudioClip debtCollectorSound;
	public AudioClip doubleTheRentSound;
	public AudioClip forceDealSound;
	public AudioClip forcedPaymentSound;
	public AudioClip gameLooseSound;
	public AudioClip gameSubTypeSelectSound;
	public AudioClip gameTypeSelectSound;
	public AudioClip handExchangerSound;
	public AudioClip itsMyBirthdaySound;
	public AudioClip jokerDealSound;
	public AudioClip justSayNoSound;
	public AudioClip merchantDealSound;
	public AudioClip monopolyDealSound;
	public AudioClip noPropertiesSound;
	public AudioClip passGoSound;
	public AudioClip placeOnBankSound;
	public AudioClip placeOnPropertyCardAreaSound;
	public AudioClip placePropertyMultiColorWildCardSound;
	public AudioClip placePropertyWildCardSound;
	public AudioClip playAgainSound;
	public AudioClip playOnceSound;
	public AudioClip powerfulNOSound;
	public AudioClip powerfulSlyDealSound;
	public AudioClip revealTheHiddenSound;
	public AudioClip setCompletedSound;
	public AudioClip takeANapSound;

	void Awake()
	{
		// Reloading the Login scene brings a second copy; the first one keeps playing.
		if (_instance != null && _instance != this)
		{
			// Destroying the whole object, not just this component, also removes the duplicate's
			// audio sources; the return keeps the duplicate from taking over _instance.
			Destroy(gameObject);
			return;
		}
		_instance = this;
		// Without this, the kept instance would go with its scene on the first scene change, and
		// _instance would refer to a destroyed object.
		DontDestroyOnLoad(gameObject);
	}

	// Menu music, looping, unless it already plays.
	public void gameSoundNotPlay()
	{
		// Both isPlaying and the clip are tested, so game music is still replaced. For example,
		// with gameMusic playing, isPlaying is true but the clip is not menuMusic, so menu music
		// starts.
		if (!Globals.isMusic || (audio.isPlaying && audio.clip == menuMusic))
			return;
		Debug.Log("Sounds: menu music");
		audio.clip = menuMusic;
		audio.loop = true;
		audio.Play();
	}

	/// <summary>
	/// Unlike gameSoundNotPlay, this restarts gameMusic from the start even when it is already
	/// playing.
	/// </summary>
	public void gamePlayMusic()
	{
		if (!Globals.isMusic)
			return;
		Debug.Log("Sounds: game music");
		audio.clip = gameMusic;
		audio.loop = true;
		audio.Play();
	}

	public void stopMusic()
	{
		// Not gated by Globals.isMusic, so it also stops music that was started before the toggle
		// was turned off.
		audio.Stop();
	}

	/// <summary>
	/// Shared by all effect methods below; an off toggle and a null clip both lead to silence, with
	/// no error.
	/// </summary>
	void playEffect(AudioClip clip)
	{
		if (Globals.isSound && clip != null)
			effectAudio.PlayOneShot(clip);
	}

	/// <summary>
	/// Each wrapper passes only its own clip to playEffect; they differ in nothing else.
	/// </summary>
	public void TrafficfineEffect()
	{
		playEffect(TrafficfineSound);
	}

	public void actionCardReturnerEffect()
	{
		playEffect(actionCardReturnerSound);
	}

	public void buttonPressEffect()
	{
		playEffect(buttonPressSound);
	}

	public void cardPassPressEffect()
	{
		playEffect(cardPassPressSound);
	}

	public void cardPickUpEffect()
	{
		playEffect(cardPickUpSound);
	}

	public void cardShuffleEffect()
	{
		playEffect(cardShuffleSound);
	}

	public void cardThiefEffect()
	{
		playEffect(cardThiefSound);
	}

	public void cardWinEffect()
	{
		playEffect(cardWinSound);
	}

	public void charityDonationEffect()
	{
		playEffect(charityDonationSound);
	}

	public void dealBreakerEffect()
	{
		playEffect(dealBreakerSound);
	}

	public void debtCollectorEffect()
	{
		playEffect(debtCollectorSound);
	}

	public void doubleTheRentEffect()
	{
		playEffect(doubleTheRentSound);
	}

	public void forceDealEffect()
	{
		playEffect(forceDealSound);
	}

	public void forcedPaymentEffect()
	{
		playEffect(forcedPaymentSound);
	}

	public void gameLooseEffect()
	{
		playEffect(gameLooseSound);
	}

	public void gameSubTypeSelectEffect()
	{
		playEffect(gameSubTypeSelectSound);
	}

	public void gameTypeSelectEffect()
	{
		playEffect(gameTypeSelectSound);
	}

	public void handExchangerEffect()
	{
		playEffect(handExchangerSound);
	}

	public void itsMyBirthdayEffect()
	{
		playEffect(itsMyBirthdaySound);
	}

	public void jokerDealEffect()
	{
		playEffect(jokerDealSound);
	}

	public void justSayNoEffect()
	{
		playEffect(justSayNoSound);
	}

	public void merchantDealEffect()
	{
		playEffect(merchantDealSound);
	}

	public void monopolyDealEffect()
	{
		playEffect(monopolyDealSound);
	}

	public void noPropertiesEffect()
	{
		playEffect(noPropertiesSound);
	}

	public void passGoEffect()
	{
		playEffect(passGoSound);
	}

	public void placeOnBankEffect()
	{
		playEffect(placeOnBankSound);
	}

	public void placeOnPropertyCardAreaEffect()
	{
		playEffect(placeOnPropertyCardAreaSound);
	}

	public void placePropertyMultiColorWildCardEffect()
	{
		playEffect(placePropertyMultiColorWildCardSound);
	}

	public void placePropertyWildCardEffect()
	{
		playEffect(placePropertyWildCardSound);
	}

	public void playAgainEffect()
	{
		playEffect(playAgainSound);
	}

	public void playOnceEffect()
	{
		playEffect(playOnceSound);
	}

	public void powerfulNOEffect()
	{
		playEffect(powerfulNOSound);
	}

	public void powerfulSlyDealEffect()
	{
		playEffect(powerfulSlyDealSound);
	}

	public void revealTheHiddenEffect()
	{
		playEffect(revealTheHiddenSound);
	}

	public void setCompletedEffect()
	{
		playEffect(setCompletedSound);
	}

	/// <summary>
	/// Last wrapper. A new effect needs a clip field above and a wrapper like this one that calls
	/// playEffect.
	/// </summary>
	public void takeANapEffect()
	{
		playEffect(takeANapSound);
	}
}
