/*
 * Holds a truck's indicator and headlight objects and its sound clips: the toggles flip the
 * objects' active flags, and each play method sends one clip, once, through the AudioSource on the
 * same GameObject.
 */
using UnityEngine;

public class LightController : MonoBehaviour
{
	[Header ("Lights")]
	public GameObject leftIndicator;
	public GameObject rightIndicator;
	public GameObject frontLights;

	[Header ("Sounds")]
	public AudioClip reverseSound;
	public AudioClip brakeSound;
	public AudioClip wiperSound;
	public AudioClip hornSound;
	public AudioClip radioChatter;

	// One side on turns the other off; pressed again, it goes off.
	public void leftIndOn ()
	{
		leftIndicator.SetActive ( !leftIndicator.activeSelf );
		rightIndicator.SetActive ( false );
	}

	public void rightIndOn ()
	{
		// Mirrors leftIndOn with the sides swapped.
		rightIndicator.SetActive ( !rightIndicator.activeSelf );
		leftIndicator.SetActive ( false );
	}

	public void doubleIndicators ()
	{
		// Both go on unless both are already on: left on and right off turns both on, while both
		// on turns both off.
		bool on = !( leftIndicator.activeSelf && rightIndicator.activeSelf );
		leftIndicator.SetActive ( on );
		rightIndicator.SetActive ( on );
	}

	public void frontLightsToggle ()
	{
		frontLights.SetActive ( !frontLights.activeSelf );
	}

	public void playReverseSound ()
	{
		GetComponent<AudioSource> ().PlayOneShot ( reverseSound );
	}

	public void playBrakeSound ()
	{
		GetComponent<AudioSource> ().PlayOneShot ( brakeSound );
	}

	public void playWiperSound ()
	{
		GetComponent<AudioSource> ().PlayOneShot ( wiperSound );
	}

	public void playHornSound ()
	{
		GetComponent<AudioSource> ().PlayOneShot ( hornSound );
	}

	public void playRadioChatter ()
	{
		GetComponent<AudioSource> ().PlayOneShot ( radioChatter );
	}
}
