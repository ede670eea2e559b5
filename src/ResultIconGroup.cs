/*
 * Groups result icons and plays their win animations one after another. PlayNormalAnimation resets
 * the counter and starts the first icon, and each call to On_IconFlashAnimDone starts the next
 * icon until all of them have played.
 */
using UnityEngine;

public class ResultIconGroup : MonoBehaviour {
	public ResultIcon[] Icons;
	public string FlashAnimation = "ResultIcon_Flash";
	private int mVisibleCount;
	public void SetAnimal(int index, AnimalType animal, LightColor color, int rate) {
		if (index >= 0 && index < Icons.Length) {
			Icons[index].SetRate(rate);
			Icons[index].SetColor(color);
			Icons[index].SetAnimal(animal);
		}
	}

	public void SetZhx(ExtendMode zhx, int rate) {
		if (Icons.Length > 0) {
			// The Zhx result always goes in the last icon: ZHUANG is red, HE is green, and any
			// other mode is yellow.
			ResultIcon icon = Icons[Icons.Length - 1];
			icon.SetRate(rate);
			if (zhx == ExtendMode.ZHUANG) {
				icon.SetColor(LightColor.RED);
			} else if (zhx == ExtendMode.HE) {
				icon.SetColor(LightColor.GREEN);
			} else {
				icon.SetColor(LightColor.YELLOW);
			}
			icon.SetZhx(zhx);
		}
	}

	public void Show() {
		for (int i = 0; i < Icons.Length; ++i) {
			Icons[i].gameObject.SetActiveRecursively(true);
		}
	}

	public void Hide() {
		for (int i = 0; i < Icons.Length; ++i) {
			Icons[i].Hide();
		}
	}

	public void On_IconFlashAnimDone() {
		if (mVisibleCount < Icons.Length) {
			Icons[mVisibleCount].PlayWinAnim();
			++mVisibleCount;
		}
	}

	public void PlayNormalAnimation() {
		mVisibleCount = 0;
		On_IconFlashAnimDone();
	}
}
