/*
 * Lists the players at the table and their chat bubbles. Show hides the HUD history and plays
 * ShowAnim, and Visible only turns true when On_ShowAnimDone runs, while On_HideAnimDone brings
 * the history back. RefreshPlayerList fills Items by seat, and ShowChatMessage puts a message on
 * the sender's seat and plays a voice clip chosen by avatar.
 */
using System;

using UnityEngine;

[Serializable]
public class HistorySprite
{
    public string SpriteName;
    public Vector2 Position;
    public Vector2 Size;
}

public class PlayerListPanel : MonoBehaviour
{
    public PlayerItem[] Items;
    public AnimationClip ShowAnim;
    public AnimationClip HideAnim;

    bool mVisible = false;

    public bool Visible
    {
        get { return mVisible; }
    }

    VoiceMode voicemode;
    
    public void Show()
    {
        HUD.Instance.HideHistory();
        gameObject.animation.Play(ShowAnim.name, PlayMode.StopAll);
    }

    /// <summary>
    /// Visible drops at once, and an inactive panel returns before animating or clearing bubbles.
    /// The instant path jumps HideAnim to its end but does not call On_HideAnimDone itself.
    /// </summary>
    public void Hide(bool animated = true)
    {
        mVisible = false;
        if (!gameObject.activeSelf)
        {
            return;
        }

        gameObject.animation.Play(HideAnim.name, PlayMode.StopAll);
        if (!animated)
        {
            AnimationState state = gameObject.animation[HideAnim.name];
            state.time = HideAnim.length;
            gameObject.animation.Sample();
            gameObject.animation.Stop();
        }

        for (int i = 0; i < Items.Length; ++i)
        {
            Items[i].HideMessage();
        }
    }

    void On_ShowAnimDone()
    {
        mVisible = true;
    }

    void On_HideAnimDone()
    {
        mVisible = false;

        HUD.Instance.ShowHistory();

    }

    public void RefreshPlayerList()
    {
        // Seat numbers are 1-based, so seat i + 1 maps to Items[i]. Seats that are missing, empty
        // or without a nickname are hidden along with their bubble.
        for (int i = 0; i < GameConstants.MAX_USER_PER_TABLE; ++i)
        {
            GameUserInfo info = GlobalData.Instance.TableInfo.GetUserAt(i + 1);
            if (info != null && !info.IsEmpty && !string.IsNullOrEmpty(info.Nickname))
            {
                Items[i].Show();
                Items[i].SetPlayerInfo(info);
            }
            else
            {
                Items[i].Hide();
                Items[i].HideMessage();
            }
        }
    }

    public void ShowChatMessage(uint userId, string text,int messageid)
    {
        GameUserInfo info = GlobalData.Instance.TableInfo.GetUserById(userId);
        if (info != null && !info.IsEmpty)
        {
            Items[info.ChairId - 1].ShowMessage(text);

            // Avatar 1 picks the woman voice set and any other value the man set; messageid is
            // passed through to PlayVoice.
            if (info.Avatar == 1)
            {
                AudioManager.Instance.PlayVoice(VoiceMode.Woman, messageid);
            }
            else
            {
                AudioManager.Instance.PlayVoice(VoiceMode.Man, messageid);
            }
        }
    }
}
