/*
 * Shows a two-digit number with digit sprites and hides the tens digit when it is zero, so 7 shows
 * only 7 and 123 shows 23.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
	public string[] DigitSpriteNames;
	public UIPanel DisplayRoot;
	public UISprite TensDigit;
	public UISprite UnitsDigit;

	private void Awake() {
	}

	public void SetTime(int time) {
		int tensDigit = (time / 10) % 10;
		int unitsDigit = time % 10;
		TensDigit.spriteName = DigitSpriteNames[tensDigit];
		TensDigit.gameObject.SetActiveRecursively(tensDigit > 0);
		UnitsDigit.spriteName = DigitSpriteNames[unitsDigit];
	}

	public void Show() {
		DisplayRoot.enabled = true;
	}

	public void Hide() {
		DisplayRoot.enabled = false;
	}
}
