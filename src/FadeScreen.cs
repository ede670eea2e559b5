/*
 * Fades a black sprite's alpha over time to darken or clear the screen, through one shared
 * instance set in Awake. FadeOut and FadeIn set the start and end alpha, activate the object and
 * restart a Countdown with UpdateFade and EndFade, which Update ticks each frame.
 */
using UnityEngine;

public class FadeScreen : MonoBehaviour {
	
	public delegate void FadeFunctor();

	public UISprite BlackSprite;

	private static FadeScreen sInstance;

	private Countdown mCountdown = new Countdown();
	private float mStart = 1.0f;
	private float mEnd;
	private FadeFunctor mEndFunctor;

	public static FadeScreen Instance {
		get { return sInstance; }
	}

	void Awake() {
		// The last FadeScreen to wake becomes the instance, and Instance stays null until one
		// does.
		sInstance = this;
	}
	
	void Update() {
		mCountdown.Update(Time.deltaTime);
	}
	
	void UpdateFade() {
		// The share of the fade time left runs from 1 to 0, so alpha moves evenly from mStart to mEnd.
		BlackSprite.alpha = Mathf.Lerp(mEnd, mStart, mCountdown.TimeLeft / mCountdown.MaxTime);
	}
	
	void EndFade() {
		if (mEndFunctor != null) {
			mEndFunctor();
		}
	}
	
	public void FadeOut(float fadeTime) {
		FadeOut(fadeTime, null);
	}
	
	public void FadeOut(float fadeTime, FadeFunctor callback) {
		gameObject.SetActiveRecursively(true);
		mStart = 0.0f;
		mEnd = 1.0f;
		BlackSprite.alpha = mStart;
		// A new fade replaces any earlier callback, so an unfinished fade's callback is dropped.
		mEndFunctor = callback;
		mCountdown.Restart(fadeTime, UpdateFade, EndFade);
	}

	public void FadeIn(float fadeTime) {
		FadeIn(fadeTime, null);
	}
	
	public void FadeIn(float fadeTime, FadeFunctor callback) {
		gameObject.SetActiveRecursively(true);
		mStart = 1.0f;
		mEnd = 0.0f;
		BlackSprite.alpha = mStart;
		mEndFunctor = callback;
		mCountdown.Restart(fadeTime, UpdateFade, EndFade);
	}
	
	public void FadeInOut() {
	}
	
	public void Hide() {
		gameObject.SetActiveRecursively(false);
	}
}
