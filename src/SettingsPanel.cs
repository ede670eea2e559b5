/*
 * Keeps the sound-effect and music checkboxes and volume sliders in step with AudioManager. Update
 * copies AudioManager's state into the controls once AudioManager exists, and no handler acts
 * before that. A checked box means muted, and dragging a slider to 0 mutes. mSkipCheckboxEvent and
 * mSkipSliderEvent are raised while code sets a control, so the change events it fires are ignored
 * instead of looping back.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour {
	public UISimpleCheckbox SfxCheckBox;
	public UISimpleCheckbox MusicCheckBox;
	public UISlider SfxSlider;
	public UISlider MusicSlider;
	private bool mSkipCheckboxEvent;
	private bool mSkipSliderEvent;
	private bool mSfxChecked;
	private bool mMusicChecked;
	private bool mInitialized;
	private void On_SfxCheckBoxChanged(bool isChecked) {
		if (!mInitialized) {
			return;
		}

		if (mSkipCheckboxEvent) {
			return;
		}

		MuteSfx(isChecked);
	}

	private void On_MusicCheckBoxChanged(bool isChecked) {
		if (!mInitialized) {
			return;
		}
		if (mSkipCheckboxEvent) {
			return;
		}

		MuteMusic(isChecked);
	}

	private void On_MusicSliderChange() {
		if (!mInitialized) {
			return;
		}

		if (mSkipSliderEvent) {
			return;
		}

		MuteMusic(MusicSlider.sliderValue <= 0f);
		if (AudioManager.Instance != null) {
			AudioManager.Instance.MusicVolume = MusicSlider.sliderValue;
		}
	}

	private void On_SfxSliderChange() {
		if (!mInitialized) {
			return;
		}

		if (mSkipSliderEvent) {
			return;
		}

		MuteSfx(SfxSlider.sliderValue <= 0f);
		if (AudioManager.Instance != null) {
			AudioManager.Instance.SfxVolume = SfxSlider.sliderValue;
		}
	}

	private void MuteSfx(bool mute) {
		// mSfxChecked mirrors the last applied mute state, and nothing happens unless it changes;
		// sliding from 0.5 to 0.3 leaves mute off.
		if (mSfxChecked != mute) {
			if (!mSkipCheckboxEvent) {
				mSkipCheckboxEvent = true;
				SfxCheckBox.isChecked = mute;
				mSkipCheckboxEvent = false;
			}
			if (AudioManager.Instance != null) {
				AudioManager.Instance.IsSfxMute = mute;
				if (!mSkipSliderEvent) {
					mSkipSliderEvent = true;
					// The slider is set back to the stored volume without triggering
					// On_SfxSliderChange.
					SfxSlider.sliderValue = AudioManager.Instance.SfxVolume;
					mSkipSliderEvent = false;
				}
			}
			mSfxChecked = mute;
		}
	}

	private void MuteMusic(bool mute) {
		if (mMusicChecked != mute) {
			if (!mSkipCheckboxEvent) {
				mSkipCheckboxEvent = true;
				MusicCheckBox.isChecked = mute;
				mSkipCheckboxEvent = false;
			}

			if (AudioManager.Instance != null) {
				AudioManager.Instance.IsMusicMute = mute;
				if (!mSkipSliderEvent) {
					mSkipSliderEvent = true;
					MusicSlider.sliderValue = AudioManager.Instance.MusicVolume;
					mSkipSliderEvent = false;
				}
			}
			mMusicChecked = mute;
		}
	}

	private void Close() {
		gameObject.SetActiveRecursively(false);
	}

	private void Update() {
		if (!mInitialized && (AudioManager.Instance != null)) {
			mSkipSliderEvent = true;
			mSkipCheckboxEvent = true;
			// A muted channel shows its slider at 0, while its stored volume is kept.
			SfxSlider.sliderValue = AudioManager.Instance.IsSfxMute ? 0f : AudioManager.Instance.SfxVolume;
			MusicSlider.sliderValue = AudioManager.Instance.IsMusicMute ? 0f : AudioManager.Instance.MusicVolume;
			SfxCheckBox.isChecked = AudioManager.Instance.IsSfxMute;
			MusicCheckBox.isChecked = AudioManager.Instance.IsMusicMute;
			mSkipSliderEvent = false;
			mSkipCheckboxEvent = false;
			mInitialized = true;
			// Read back from the checkboxes so the mute cache matches what is displayed.
			mSfxChecked = SfxCheckBox.isChecked;
			mMusicChecked = MusicCheckBox.isChecked;
		}
	}
}
