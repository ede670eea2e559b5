/*
 * Shows one player's name, small avatar and net chip change for the round, coloured by win, loss
 * or tie. Show plays its animation, and Hide resets the animation to its first frame before
 * deactivating.
 */
using UnityEngine;

public class ResultPlayerItem : MonoBehaviour {
	public UISprite Icon;
	public UILabel NameLabel;
	public UILabel ChipLabel;
	public UILabel ResultLabel;
	public Color WinColor = new Color(0.969f, 0.388f, 0.388f);
	public Color LoseColor = new Color(0.004f, 0.847f, 1f);
	public Color TieColor = Color.white;
	public void SetData(int icon, string name, int chips) {
		NameLabel.text = name;
		// Only icon % 2 is passed, so avatar 7 uses small avatar 1.
		Icon.spriteName = AvatarManager.Instance.GetSmallAvatarById((byte)(icon % 2));
		if (chips > 0) {
			ChipLabel.text = string.Format("+{0}筹码", chips);
			ChipLabel.color = WinColor;
			ResultLabel.text = "+1赢";
			ResultLabel.color = WinColor;
		} else if (chips < 0) {
			// Negative chips already carry their minus sign, so no prefix is added.
			ChipLabel.text = string.Format("{0}筹码", chips);
			ChipLabel.color = LoseColor;
			ResultLabel.text = "+1输";
			ResultLabel.color = LoseColor;
		} else {
			ChipLabel.text = string.Format("+{0}筹码", chips);
			ChipLabel.color = TieColor;
			ResultLabel.text = "+1平";
			ResultLabel.color = TieColor;
		}
	}

	public void Show() {
		gameObject.SetActiveRecursively(true);
		if (animation != null) {
			animation.Play();
		}
	}

	public void Hide() {
		if (animation != null) {
			animation.Rewind();
			animation.Sample();
			animation.Stop();
		}
		gameObject.SetActiveRecursively(false);
	}
}
