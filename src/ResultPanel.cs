/*
 * Fills the end-of-round panel from a TAckMsgEndRound: the player's score, the icon group that
 * matches the number of animals, and, when online, one item per seated player who bet, showing net
 * chips. SetResult also updates other seated users' gold and every bettor's win, loss and tie
 * counts. Player items animate in sequence through On_PlayerItemAnimDone, and the icon group
 * starts its chain when On_FlyInAnimDone is called. Hide rewinds everything and returns the panel
 * to InitialPosition.
 */
using UnityEngine;

public class ResultPanel : MonoBehaviour {
	public UILabel FinalScore;
	public ResultIconGroup[] ResultIcons;
	public GameObject PlayerList;
	public ResultPlayerItem[] PlayerItems;
	public Vector3 InitialPosition = new Vector3(0f, 640f, 0f);
	private Countdown mWaitCountdown = new Countdown(3f);
	private ResultIconGroup mCurrentIconGroup;
	/// <summary>
	/// Compacted list of the player items shown this round; mPlayerItemCount is its length and
	/// mCurrentPlayerItem is the item now animating.
	/// </summary>
	private ResultPlayerItem[] mAvailableItems = new ResultPlayerItem[GameConstants.MAX_USER_PER_TABLE];
	private int mCurrentPlayerItem;
	private int mPlayerItemCount;
	private void Awake() {
		mWaitCountdown.Enabled = false;
	}

	public void SetResult(TAckMsgEndRound result) {
		bool hasWinResult = false;
		for (int i = 0; i < result.BetUserCount; ++i) {
			if (result.Users[i].UserId == GamePlay.Instance.PlayerInfo.UserId) {
				// WinGold is shown in room-rate units, so 5000 at rate 100 shows 50.
				FinalScore.text = string.Format("{0}", (result.Users[i].WinGold / GlobalData.Instance.Room.Rate));
				hasWinResult = true;
				mWaitCountdown.Restart();
				break;
			}
		}

		if (!hasWinResult) {
			FinalScore.text = "0";
			mWaitCountdown.Restart();
		}

		// SPECIAL_3 and SPECIAL_4 override AnimalCount. Group i is used for i+1 animals, so three
		// animals show group 2 and hide the rest. If no index matches, ResultIcons[0] stays
		// current even though it is hidden.
		int animalCount = result.AnimalCount;
		if (result.Mode == RoundMode.SPECIAL_3) {
			animalCount = 3;
		} else if (result.Mode == RoundMode.SPECIAL_4) {
			animalCount = 4;
		}
		mCurrentIconGroup = ResultIcons[0];
		for (int i = 0; i < ResultIcons.Length; ++i) {
			if (i == (animalCount - 1)) {
				ResultIcons[i].Show();
				mCurrentIconGroup = ResultIcons[i];
			} else {
				ResultIcons[i].Hide();
			}
		}

		// SPECIAL_3 shows the first animal in all three colours, and SPECIAL_4 shows the four
		// listed animals in the first colour.
		if (result.Mode == RoundMode.SPECIAL_3) {
			mCurrentIconGroup.SetAnimal(0, result.Animal[0], LightColor.RED, GamePlay.Instance.GetRate(result.Animal[0], LightColor.RED));
			mCurrentIconGroup.SetAnimal(1, result.Animal[0], LightColor.GREEN, GamePlay.Instance.GetRate(result.Animal[0], LightColor.GREEN));
			mCurrentIconGroup.SetAnimal(2, result.Animal[0], LightColor.YELLOW, GamePlay.Instance.GetRate(result.Animal[0], LightColor.YELLOW));
			mCurrentIconGroup.SetZhx(result.Zhx, GamePlay.Instance.GetRate(result.Zhx));
		} else if (result.Mode == RoundMode.SPECIAL_4) {
			mCurrentIconGroup.SetAnimal(0, AnimalType.LION, result.Colors[0], GamePlay.Instance.GetRate(AnimalType.LION, result.Colors[0]));
			mCurrentIconGroup.SetAnimal(1, AnimalType.PANDA, result.Colors[0], GamePlay.Instance.GetRate(AnimalType.PANDA, result.Colors[0]));
			mCurrentIconGroup.SetAnimal(2, AnimalType.MONKEY, result.Colors[0], GamePlay.Instance.GetRate(AnimalType.MONKEY, result.Colors[0]));
			mCurrentIconGroup.SetAnimal(3, AnimalType.RABBIT, result.Colors[0], GamePlay.Instance.GetRate(AnimalType.RABBIT, result.Colors[0]));
			mCurrentIconGroup.SetZhx(result.Zhx, GamePlay.Instance.GetRate(result.Zhx));
		} else {
			for (int i = 0; i < animalCount; ++i) {
				mCurrentIconGroup.SetAnimal(i, result.Animal[i], result.Colors[i], GamePlay.Instance.GetRate(result.Animal[i], result.Colors[i]));
			}
			mCurrentIconGroup.SetZhx(result.Zhx, GamePlay.Instance.GetRate(result.Zhx));
		}

		// Show and setup chip changes
		mCurrentPlayerItem = 0;
		mPlayerItemCount = 0;
		if (!GlobalData.Instance.IsOfflineMode) {
			PlayerList.SetActiveRecursively(true);
			PlayerInfo playerInfo = GlobalData.Instance.PlayerInfo;
			for (int i = 0; i < GameConstants.MAX_USER_PER_TABLE; ++i) {
				// Seats are numbered from 1, so PlayerItems[i] belongs to seat i+1.
				GameUserInfo user = GlobalData.Instance.TableInfo.GetUserAt(i + 1);
				if ((user != null) && !user.IsEmpty) {
					TAckMsgEndRound.UserResult ur = result.GetUserResultById(user.UserId);
					if (ur != null) {
						// Users who bet nothing get a hidden item, and users without a result
						// entry are skipped.
						if (ur.PayGold > 0) {
							if (ur.WinGold > ur.PayGold) { // Detect Win
								// The net change is WinGold minus PayGold in room-rate units, so a
								// win of 300 against a pay of 100 at rate 100 shows 2.
								PlayerItems[i].SetData(user.Avatar, user.Nickname, (int)(ur.WinGold - ur.PayGold) / GlobalData.Instance.Room.Rate);
								user.WinCount += 1;
								// Only other users' Gold is adjusted here.
								if (user.UserId != playerInfo.UserId) {
									user.Gold += (ur.WinGold - ur.PayGold);
								}
							} else if (ur.WinGold < ur.PayGold) { // Detect Lost
								PlayerItems[i].SetData(user.Avatar, user.Nickname, (int)(ur.WinGold - ur.PayGold) / GlobalData.Instance.Room.Rate);
								user.LostCount += 1;
								if (user.UserId != playerInfo.UserId) {
									user.Gold -= (ur.PayGold - ur.WinGold);
								}
							} else { // Equal
								PlayerItems[i].SetData(user.Avatar, user.Nickname, 0);
								user.TierCount += 1;
							}
							PlayerItems[i].Show();
							mAvailableItems[mPlayerItemCount++] = PlayerItems[i];
						} else {
							PlayerItems[i].Hide();
						}
					}
				} else {
					PlayerItems[i].Hide();
				}
			}
			if (mPlayerItemCount > 0) {
				// Starting at -1 lets On_PlayerItemAnimDone advance to item 0 and play it.
				mCurrentPlayerItem = -1;
				On_PlayerItemAnimDone();
			}
		} else {
			PlayerList.SetActiveRecursively(false);
		}
	}

	public void Update() {
		// Ticks the wait countdown restarted by SetResult and turns it off once IsReady.
		if (mWaitCountdown.Enabled) {
			mWaitCountdown.Update(UnityEngine.Time.deltaTime);
			if (mWaitCountdown.IsReady) {
				mWaitCountdown.Enabled = false;
			}
		}
	}

	public void On_FlyInAnimDone() {
		mCurrentIconGroup.PlayNormalAnimation();
	}

	public void On_PlayerItemAnimDone() {
		++mCurrentPlayerItem;
		if (mCurrentPlayerItem < mPlayerItemCount) {
			mAvailableItems[mCurrentPlayerItem].animation.Play();
		}
	}

	public void Show() {
		// Stopping first makes Play start the panel animation from the beginning.
		if (animation.isPlaying) {
			animation.Stop();
		}
		animation.Play();
		GamePlay.Instance.UpdateGold();
	}

	public void Hide() {
		animation.Stop();
		transform.localPosition = InitialPosition;

		PlayerList.SetActiveRecursively(false);
		for (int i = 0; i < PlayerItems.Length; ++i) {
			// Rewind and Sample put each item back at its first frame before stopping, so the next
			// round starts from there.
			PlayerItems[i].animation.Rewind();
			PlayerItems[i].animation.Sample();
			PlayerItems[i].animation.Stop();
		}
		for (int i = 0; i < ResultIcons.Length; ++i) {
			ResultIcons[i].Hide();
		}
	}
}
