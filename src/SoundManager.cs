/*
 * Holds the game's sound effect clips and plays each one on request through the attached
 * AudioSource with PlayOneShot, so overlapping calls can sound together. Other code reaches it
 * through the static Instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set by the constructor, so the most recently constructed SoundManager becomes Instance; the
	/// getter creates one only when none exists yet.
	/// </summary>
	private static SoundManager instance = null;

	/// <summary>
	/// Public clip fields are serialized by Unity and can be assigned in the inspector.
	/// </summary>
	public AudioClip Select;

	public AudioClip Deselect;

	public AudioClip Fix;

	public AudioClip Unfix;

	public AudioClip WinCoin;

	public AudioClip WinCoinsSmall;

	public AudioClip WinCoinsBig;

	public AudioClip CoinsFromShop;

	public AudioClip PressedCoins;

	public AudioClip SimpleButton;

	public AudioClip Swap;

	public AudioClip PosterPaper;

	public AudioClip PosterPaperStart;

	public static SoundManager Instance {
		get {
			if (SoundManager.instance == null) {
				SoundManager.instance = new SoundManager ();
			}
			return SoundManager.instance;
		}
	}

	public SoundManager ()
	{
		SoundManager.instance = this;
	}

	public void PlayPosterPaper ()
	{
		base.audio.PlayOneShot (this.PosterPaper);
	}

	public void PlayPosterPaperStart ()
	{
		base.audio.PlayOneShot (this.PosterPaperStart);
	}

	public void PlaySelect ()
	{
		base.audio.PlayOneShot (this.Select);
	}

	public void PlayDeselect ()
	{
		base.audio.PlayOneShot (this.Deselect);
	}

	public void PlayFix ()
	{
		base.audio.PlayOneShot (this.Fix);
	}

	public void PlayUnfix ()
	{
		base.audio.PlayOneShot (this.Unfix);
	}

	public void PlaySwap ()
	{
		base.audio.PlayOneShot (this.Swap);
	}

	public void PlayWinCoin ()
	{
		base.audio.PlayOneShot (this.WinCoin);
	}

	public void PlayWinCoinsSmall ()
	{
		base.audio.PlayOneShot (this.WinCoinsSmall);
	}

	public void PlayWinCoinsBig ()
	{
		base.audio.PlayOneShot (this.WinCoinsBig);
	}

	public void PlayCoinsFromShop ()
	{
		base.audio.PlayOneShot (this.CoinsFromShop);
	}

	public void PlayPressedCoins ()
	{
		base.audio.PlayOneShot (this.PressedCoins);
	}

	public void PlaySimpleButton ()
	{
		base.audio.PlayOneShot (this.SimpleButton);
	}
}
