// Part of the Unity-player stand-in (stubs/Player): the game side of the "Game" scene, the scene
// editor's work written as code (objects, components, field wiring, animation clips and events),
// as /work/shared/wiring.md Part 2 lists it. No game logic lives here. Sprite names are only names.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
    static class GameSide
    {
        static readonly string[] Colours = { "Red", "Green", "Yellow" };
        static readonly string[] Animals = { "Rabbit", "Monkey", "Panda", "Lion" };
        static readonly string[] Zhx = { "Banker", "Tie", "Player" };

        /// <summary>Builds GamePlay with HUD and ResultAnim under it, all active; returns GamePlay.</summary>
        public static GameObject Build()
        {
            sPrefabs = SceneKit.Child(null, "GamePrefabs");
            sPrefabs.SetActive(false);
            GameObject root = SceneKit.Child(null, "GamePlay");
            GamePlay gamePlay = root.AddComponent<GamePlay>();
            gamePlay.AudioManagerPrefab = AudioManagerPrefab();
            gamePlay.AvatarManagerPrefab = AvatarManagerPrefab();
            gamePlay.CountdownSfx = new AudioClip[1];   // one tick; a null clip plays nothing

            GameObject lights = SceneKit.Child(root, "Lights");
            gamePlay.Lights = new UVController[GameConstants.TOTAL_ANIMAL_COUNT];
            for (int i = 0; i < gamePlay.Lights.Length; i++)
            {
                gamePlay.Lights[i] = SceneKit.Add<UVController>(lights, "Light" + (i + 1));
                gamePlay.Lights[i].UVSets = UVs(3);     // red, green, yellow
            }

            gamePlay.ResultAnimation = BuildResultAnim(root);
            BuildHud(root);
            Serialized(root);
            return root;
        }

        // ---------------------------------------------------------------- prefabs

        static GameObject sPrefabs;

        /// <summary>
        /// A prefab: an active object under the inactive "GamePrefabs" root, outside the scene's
        /// working tree; Instantiate gives an active clone with no parent.
        /// </summary>
        static GameObject Prefab(string name)
        {
            return SceneKit.Child(sPrefabs, name);
        }

        static GameObject Done(GameObject prefab)
        {
            Serialized(prefab);
            return prefab;
        }

        static GameObject AudioManagerPrefab()
        {
            GameObject p = Prefab("AudioManager");
            AudioManager a = SceneKit.Fill(p.AddComponent<AudioManager>());   // MusicSource, SfxSource
            a.MenuMusic = new AudioClip();
            a.MenuMusic.name = "MenuMusic";
            a.GameMusic = new AudioClip();
            a.GameMusic.name = "GameMusic";
            return Done(p);
        }

        static GameObject AvatarManagerPrefab()
        {
            GameObject p = Prefab("AvatarManager");
            AvatarManager a = p.AddComponent<AvatarManager>();
            a.BigAvatars = new[] { "avatar_big_male", "avatar_big_female" };
            a.SmallAvatars = new[] { "avatar_small_male", "avatar_small_female", "avatar_small_empty" };
            return Done(p);
        }

        /// <summary>A ring animal: AnimalController on the root, Board, CharacterRoot/Character.</summary>
        static GameObject CharacterPrefab(string animal)
        {
            GameObject p = Prefab(animal);
            AnimalController c = p.AddComponent<AnimalController>();
            c.FunctionName = "On_AnimalWinAnimDone";
            c.WinAnimName = "Win";
            c.Board = SceneKit.Add<UVController>(p, "Board");
            c.Board.UVSets = UVs(4);                    // unlit, red, green, yellow
            c.CharacterRoot = SceneKit.Child(p, "CharacterRoot");
            c.Character = SceneKit.Child(c.CharacterRoot, "Character");
            SceneKit.Clip(c.Character, "Idle", 1f);
            SceneKit.Clip(c.Character, "Win", 2f, 2f, "On_AnimationEvent");
            // The Win clip plays on Character; its event is forwarded to the controller on the root.
            AnimEventDispatcher forward = c.Character.AddComponent<AnimEventDispatcher>();
            forward.Target = p;
            forward.FunctionName = "On_WinAnimationDone";
            return Done(p);
        }

        /// <summary>A result character (special 3): Animation and AnimEventDispatcher on the root.</summary>
        static GameObject ResultCharacterPrefab(string animal)
        {
            GameObject p = Prefab("Result" + animal);
            SceneKit.Clip(p, "Idle", 1f);
            SceneKit.Clip(p, "Win", 2f, 2f, "On_AnimationEvent");
            p.AddComponent<AnimEventDispatcher>().FunctionName = "On_AnimalWinAnimDone";
            return Done(p);
        }

        // ---------------------------------------------------------------- result animation

        static ResultAnim BuildResultAnim(GameObject parent)
        {
            GameObject go = SceneKit.Child(parent, "ResultAnim");
            ResultAnim r = go.AddComponent<ResultAnim>();

            r.UICamera = SceneKit.Child(go, "UICamera").AddComponent<UICamera>();
            r.UICamera.gameObject.AddComponent<Camera>();

            r.PointerRoot = SceneKit.Child(go, "PointerRoot").transform;
            r.Pointer = SceneKit.Child(r.PointerRoot.gameObject, "Pointer");
            SceneKit.Clip(r.Pointer, "Pointer_Flash", 2f, 2f, "On_AnimationEvent");
            AnimEventDispatcher pointer = r.Pointer.AddComponent<AnimEventDispatcher>();
            pointer.Target = go;
            pointer.FunctionName = "On_PointerAnimDone";

            r.CharacterPrefabs = new GameObject[4];
            r.ResultCharacterPrefabs = new GameObject[4];
            for (int i = 0; i < 4; i++)                 // RABBIT, MONKEY, PANDA, LION
            {
                r.CharacterPrefabs[i] = CharacterPrefab(Animals[i]);
                r.ResultCharacterPrefabs[i] = ResultCharacterPrefab(Animals[i]);
            }

            r.Special3Anim = SceneKit.Child(go, "Special3Anim");
            SceneKit.Clip(r.Special3Anim, "Special3", 3f);
            r.Special4Anim = SceneKit.Child(go, "Special4Anim");
            SceneKit.Clip(r.Special4Anim, "Special4", 3f);
            r.Special5Anim = SceneKit.Child(go, "Special5Anim");
            SceneKit.Clip(r.Special5Anim, "Special5", 3f);
            r.Special5Counter = SceneKit.Add<UVController>(go, "Special5Counter");
            r.Special5Counter.UVSets = UVs(6);

            // Camera clips, indexed by round mode - 1 (NORMAL, SPECIAL_1, SPECIAL_2, SPECIAL_3, ...).
            r.CameraObject = SceneKit.Child(go, "CameraObject");
            AnimationClip begin = SceneKit.Clip(r.CameraObject, "Camera_Begin", 2f);
            AnimationClip beginSpecial3 = SceneKit.Clip(r.CameraObject, "Camera_Begin_Special3", 2f);
            AnimationClip end = SceneKit.Clip(r.CameraObject, "Camera_End", 2f);
            AnimationClip endSpecial3 = SceneKit.Clip(r.CameraObject, "Camera_End_Special3", 2f);
            r.CameraBeginAnimations = new[] { begin, null, null, beginSpecial3 };
            r.CameraEndAnimations = new[] { end, null, null, endSpecial3, null, end };

            r.ColorAnimator = SceneKit.Add<ColorAnimator>(go, "ColorAnimator");
            r.ColorAnimator.LightColors = new[] { new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(1f, 0.92f, 0.016f) };
            r.CenterLights = SceneKit.Add<UVController>(go, "CenterLights");
            r.CenterLights.UVSets = UVs(4);

            // Spins of 10 s (the curves' default); the ring turns the other way.
            r.PointerSpeed = new RotationSpeed();
            r.AnimalSpeed = new RotationSpeed();
            r.AnimalSpeed.DecreaseMode = true;

            SceneKit.Fill(r);                           // MainCamera, CharacterRoot, ResultAnimRoot
            return r;
        }

        // ---------------------------------------------------------------- HUD

        static void BuildHud(GameObject parent)
        {
            GameObject go = SceneKit.Child(parent, "HUD");
            HUD hud = go.AddComponent<HUD>();

            hud.OfflinePanel = SceneKit.Child(go, "OfflinePanel");
            hud.OnlinePanel = SceneKit.Child(go, "OnlinePanel");
            hud.RateNameLabel = Label(hud.OnlinePanel, "RateNameLabel", "倍率");
            hud.RateLabel = Label(hud.OnlinePanel, "RateLabel", "1");
            hud.TableLabel = Label(go, "TableLabel", "");
            hud.TimeLabel = Label(go, "TimeLabel", "");

            hud.BetPanel = BuildBetPanel(go, hud);
            hud.Timer = BuildTimer(go);
            hud.ScrollingSprite = BuildScrollingSprite(go);
            hud.History = BuildHistory(go);
            hud.Result = BuildResultPanel(go);
            hud.TopPanel = BuildTopPanel(go);
            hud.SettingsPanel = BuildSettingsPanel(go);
            hud.WaitMessagePanel = SceneKit.Add<WaitMessagePanel>(go, "WaitMessagePanel");
            hud.PlayerList = BuildPlayerList(go);
            hud.PlayerInfo = SceneKit.Add<PlayerInfoPanel>(go, "PlayerInfo");
            Button(hud.PlayerInfo.gameObject, "CloseButton", hud.PlayerInfo.gameObject, "CloseButton_Clicked");

            hud.MessageBox = SceneKit.Add<MessageBox>(go, "MessageBox");
            Button(hud.MessageBox.gameObject, "OKButton", hud.MessageBox.gameObject, "On_OKClicked");
            Button(hud.MessageBox.gameObject, "CancelButton", hud.MessageBox.gameObject, "On_CancelClicked");

            hud.Notification = SceneKit.Add<GameNotification>(hud.OnlinePanel, "Notification");
            hud.Notification.StartPosition = 380f;
            hud.Notification.EndPosition = -1200f;
            hud.Notification.ScrollingSpeed = 100f;

            // Bet controls: the four image buttons, show / close the bet panel, chips.
            hud.ContinueLastBetButton = ImageButton(go, "ContinueLastBetButton", hud.BetPanel.gameObject, "ContinueBet_Clicked");
            hud.CancelBetButton = ImageButton(go, "CancelBetButton", hud.BetPanel.gameObject, "CancelBet_Clicked");
            hud.AutoBetButton = ImageButton(go, "AutoBetButton", go, "AutoBetButton_Clicked");
            hud.CancelAutoBetButton = ImageButton(go, "CancelAutoBetButton", go, "CancelAutoBetButton_Clicked");
            Button(hud.BetPanel.gameObject, "CloseBetPanelButton", go, "CloseBetPanel_Clicked");
            Button(hud.BetPanel.OfflineBetButton, null, go, "ShowBetPanel_Clicked");
            Button(hud.BetPanel.OnlineBetButton, null, go, "ShowBetPanel_Clicked");
            Button(hud.BetPanel.ChangeTableButton, null, go, "ChangeTableButton_Clicked");
            int[] chips = GameConstants.CHIP_SIZES;
            for (int i = 0; i < 3; i++)
            {
                UICheckbox chip = SceneKit.Child(hud.BetPanel.gameObject, "Chip" + chips[i]).AddComponent<UICheckbox>();
                chip.radioButtonRoot = hud.BetPanel.transform;
                chip.startsChecked = i == 0;
                chip.eventReceiver = go;
                chip.functionName = "Chip" + (i + 1) + "_Changed";
            }

            // Game controls.
            Button(go, "SettingsButton", go, "SettingsButton_Clicked");
            Button(go, "QuitButton", go, "QuitButton_Clicked");
            hud.QuitPromptPanel = SceneKit.Child(go, "QuitPromptPanel");
            Label(hud.QuitPromptPanel, "QuitPromptLabel", "确定要退出游戏吗？");
            Button(hud.QuitPromptPanel, "ConfirmQuitButton", go, "ConfirmQuitButton_Clicked");
            Button(hud.QuitPromptPanel, "CancelQuitButton", go, "CancelQuitButton_Clicked");

            hud.PlayerListButton = Button(hud.OnlinePanel, "PlayerListButton", go, "PlayerListButton_Clicked");
            hud.HistoryButton = Button(hud.OnlinePanel, "HistoryButton", go, "PlayerListButton_Clicked");
            Button(hud.OnlinePanel, "ChatMessageButton", go, "ChatMessageButton_Clicked");
            hud.ChatMessagePanel = SceneKit.Child(go, "ChatMessagePanel");
            for (int i = 0; i < GameConstants.CHAT_MOTION_TEXT.Length; i++)
            {
                GameObject b = SceneKit.Child(hud.ChatMessagePanel, "Motion" + i);
                b.AddComponent<SendMessageButton>().Message = i;
                Label(b, "Label", GameConstants.CHAT_MOTION_TEXT[i]);
            }

            hud.NoticeMessageLabel = Label(go, "NoticeMessageLabel", "");
            hud.BetNotification = SceneKit.Child(go, "BetNotification");
            Label(hud.BetNotification, "Label", "请下注");
            hud.EndRoundNotification = SceneKit.Child(go, "EndRoundNotification");
            Label(hud.EndRoundNotification, "Label", "停止下注");

            SceneKit.Fill(hud);
        }

        static BetPanel BuildBetPanel(GameObject hud, HUD h)
        {
            GameObject go = SceneKit.Child(hud, "BetPanel");
            BetPanel p = go.AddComponent<BetPanel>();
            // The bet buttons sit on the mode panels, so the other mode's button stays hidden.
            p.OfflineBetButton = SceneKit.Child(h.OfflinePanel, "OfflineBetButton");
            p.OnlineBetButton = SceneKit.Child(h.OnlinePanel, "OnlineBetButton");
            p.ChangeTableButton = SceneKit.Child(h.OnlinePanel, "ChangeTableButton");
            SceneKit.Fill(p);                           // GoldLabel (with its font), GoldSprite, GoldBackground
            SceneKit.Clip(go, "BetPanel_FlyIn", 0.5f, 0.5f, "On_FlyInAnimDone");
            SceneKit.Clip(go, "BetPanel_FlyOut", 0.5f, 0.5f, "On_FlyOutAnimDone");

            // Slot = (colour - 1) * 4 + animal; 13 banker, 14 tie, 15 player.
            p.Slots = new BetSlot[GameConstants.SLOT_COUNT];
            for (int i = 0; i < p.Slots.Length; i++)
            {
                string name = i < 12 ? Colours[i / 4] + Animals[i % 4] : Zhx[i - 12];
                BetSlot s = SceneKit.Add<BetSlot>(go, "Bet_" + name);
                s.Slot = i + 1;
                Digits(s.SelfChipLabel, 5);
                Digits(s.TotalChipLabel, 6);
                Digits(s.RateLabel, 2);
                Button(s.gameObject, null, s.gameObject, "On_DoBet");
                p.Slots[i] = s;
            }
            return p;
        }

        static void Digits(DigitDisplay d, int count)
        {
            d.DigitSpriteNames = DigitNames();
            d.DigitSprites = new UISprite[count];
            for (int i = 0; i < count; i++)             // index 0 is the lowest digit
                d.DigitSprites[i] = SceneKit.Add<UISprite>(d.gameObject, "Digit" + i);
        }

        static Timer BuildTimer(GameObject hud)
        {
            Timer t = SceneKit.Add<Timer>(hud, "Timer");
            t.DigitSpriteNames = DigitNames();
            return t;
        }

        static ScrollingSprite BuildScrollingSprite(GameObject hud)
        {
            ScrollingSprite s = SceneKit.Add<ScrollingSprite>(hud, "ScrollingSprite");
            s.Sprites = new UISprite[3];                // ZHUANG, HE, XIAN
            for (int i = 0; i < 3; i++)
            {
                s.Sprites[i] = SceneKit.Add<UISprite>(s.gameObject, Zhx[i]);
                s.Sprites[i].spriteName = "zhx_" + Zhx[i].ToLowerInvariant();
            }
            s.Center = new Vector2(0f, 0f);
            s.Size = new Vector2(100f, 50f);
            return s;
        }

        static HistoryPanel BuildHistory(GameObject hud)
        {
            HistoryPanel h = SceneKit.Add<HistoryPanel>(hud, "History");
            h.Icons = new HistoryIcon[6];
            for (int i = 0; i < h.Icons.Length; i++)
            {
                HistoryIcon icon = SceneKit.Add<HistoryIcon>(h.gameObject, "Icon" + i);
                icon.ColorSprites = History("history_color_", Colours);
                icon.AnimalSprites = History("history_animal_", Animals);
                icon.ZhxSprites = History("history_zhx_", Zhx);
                icon.Special3Sprite = History("history_", "special3")[0];
                icon.Special4Sprites = History("history_special4_", Colours);
                icon.Special5Sprite = History("history_", "special5")[0];
                icon.Special5NumSprites = History("history_special5_", "0", "1", "2", "3", "4", "5");
                h.Icons[i] = icon;
            }
            return h;
        }

        static ResultPanel BuildResultPanel(GameObject hud)
        {
            GameObject go = SceneKit.Child(hud, "Result");
            ResultPanel r = go.AddComponent<ResultPanel>();
            SceneKit.Fill(r);                           // FinalScore, PlayerList
            SceneKit.Clip(go, "ResultPanel_FlyIn", 0.5f, 0.5f, "On_FlyInAnimDone");

            // Group g holds g + 2 icons: the animals, then banker / tie / player last.
            r.ResultIcons = new ResultIconGroup[5];
            for (int g = 0; g < r.ResultIcons.Length; g++)
            {
                ResultIconGroup group = SceneKit.Add<ResultIconGroup>(go, "ResultIcons" + (g + 1));
                group.Icons = new ResultIcon[g + 2];
                for (int i = 0; i < group.Icons.Length; i++)
                {
                    ResultIcon icon = SceneKit.Add<ResultIcon>(group.gameObject, "Icon" + i);
                    icon.ColorSprites = Sprites("result_color_", Colours);
                    icon.AnimalSprites = Sprites("result_animal_", Animals);
                    icon.ZhxSprites = Sprites("result_zhx_", Zhx);
                    icon.EventReceiver = group.gameObject;
                    icon.FunctionName = "On_IconFlashAnimDone";
                    SceneKit.Clip(icon.gameObject, icon.FlashAnimation, 0.5f, 0.5f, "On_FlashAnimationDone");
                    group.Icons[i] = icon;
                }
                r.ResultIcons[g] = group;
            }

            // Seated players' results (online); each item's clip end is forwarded to the panel.
            r.PlayerItems = new ResultPlayerItem[6];
            for (int i = 0; i < r.PlayerItems.Length; i++)
            {
                ResultPlayerItem item = SceneKit.Add<ResultPlayerItem>(r.PlayerList, "PlayerItem" + (i + 1));
                SceneKit.Clip(item.gameObject, "PlayerItem_Show", 0.4f, 0.4f, "On_AnimationEvent");
                AnimEventDispatcher forward = item.gameObject.AddComponent<AnimEventDispatcher>();
                forward.Target = go;
                forward.FunctionName = "On_PlayerItemAnimDone";
                r.PlayerItems[i] = item;
            }
            return r;
        }

        static TopPanel BuildTopPanel(GameObject hud)
        {
            TopPanel t = SceneKit.Add<TopPanel>(hud, "TopPanel");
            string[] rooms = { "trainee", "junior", "midlevel", "senior" };
            t.RoomSprites = Sprites("room_", rooms);
            t.ChipSpriteNames = new string[rooms.Length];
            for (int i = 0; i < rooms.Length; i++)
                t.ChipSpriteNames[i] = "chip_" + rooms[i];
            return t;
        }

        static SettingsPanel BuildSettingsPanel(GameObject hud)
        {
            SettingsPanel s = SceneKit.Add<SettingsPanel>(hud, "SettingsPanel");
            GameObject go = s.gameObject;
            s.SfxCheckBox.startsChecked = false;
            s.SfxCheckBox.eventReceiver = go;
            s.SfxCheckBox.functionName = "On_SfxCheckBoxChanged";
            s.MusicCheckBox.startsChecked = false;
            s.MusicCheckBox.eventReceiver = go;
            s.MusicCheckBox.functionName = "On_MusicCheckBoxChanged";
            // Plain on/off boxes: the fill gave these game-side checkboxes a radio root, which
            // would make them ignore being unchecked.
            s.SfxCheckBox.radioButtonRoot = null;
            s.MusicCheckBox.radioButtonRoot = null;
            s.SfxSlider.eventReceiver = go;
            s.SfxSlider.functionName = "On_SfxSliderChange";
            s.MusicSlider.eventReceiver = go;
            s.MusicSlider.functionName = "On_MusicSliderChange";
            Button(go, "CloseButton", go, "Close");
            return s;
        }

        static PlayerListPanel BuildPlayerList(GameObject hud)
        {
            GameObject go = SceneKit.Child(hud, "PlayerList");
            PlayerListPanel p = go.AddComponent<PlayerListPanel>();
            p.ShowAnim = SceneKit.Clip(go, "PlayerList_Show", 0.5f, 0.5f, "On_ShowAnimDone");
            p.HideAnim = SceneKit.Clip(go, "PlayerList_Hide", 0.5f, 0.5f, "On_HideAnimDone");
            p.Items = new PlayerItem[6];                // chairs 1-6
            for (int i = 0; i < p.Items.Length; i++)
            {
                PlayerItem item = SceneKit.Add<PlayerItem>(go, "PlayerItem" + (i + 1));
                Button(item.gameObject, null, item.gameObject, "On_ItemClicked");
                // The chat bubble sits beside its item, not under it: the item's recursive Show
                // would otherwise bring back an old message.
                item.MessageItem.transform.parent = go.transform;
                item.MessageItem.gameObject.name = "Bubble" + (i + 1);
                p.Items[i] = item;
            }
            return p;
        }

        // ---------------------------------------------------------------- small parts

        static UILabel Label(GameObject parent, string name, string text)
        {
            UILabel l = SceneKit.Add<UILabel>(parent, name);
            l.text = text;
            return l;
        }

        /// <summary>A UIButtonMessage sending fn to target on click; on go itself when name is null.</summary>
        static GameObject Button(GameObject parent, string name, GameObject target, string fn)
        {
            GameObject go = name == null ? parent : SceneKit.Child(parent, name);
            UIButtonMessage m = go.AddComponent<UIButtonMessage>();
            m.target = target;
            m.functionName = fn;
            return go;
        }

        static UIImageButton ImageButton(GameObject parent, string name, GameObject target, string fn)
        {
            UIImageButton b = SceneKit.Add<UIImageButton>(parent, name);
            b.target.spriteName = b.normalSprite = name + "_normal";
            b.hoverSprite = name + "_hover";
            b.pressedSprite = name + "_pressed";
            Button(b.gameObject, null, target, fn);
            return b;
        }

        static string[] DigitNames()
        {
            string[] names = new string[10];
            for (int i = 0; i < 10; i++)
                names[i] = "digit_" + i;
            return names;
        }

        static Vector2[] UVs(int count)
        {
            Vector2[] uvs = new Vector2[count];
            for (int i = 0; i < count; i++)
                uvs[i] = new Vector2(0.25f * i, 0f);
            return uvs;
        }

        static SpriteInfo[] Sprites(string prefix, params string[] names)
        {
            SpriteInfo[] s = new SpriteInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                s[i] = new SpriteInfo();
                s[i].SpriteName = prefix + names[i].ToLowerInvariant();
                s[i].Size = new Vector2(64f, 64f);
            }
            return s;
        }

        static HistorySprite[] History(string prefix, params string[] names)
        {
            HistorySprite[] s = new HistorySprite[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                s[i] = new HistorySprite();
                s[i].SpriteName = prefix + names[i].ToLowerInvariant();
                s[i].Size = new Vector2(32f, 32f);
            }
            return s;
        }

        /// <summary>
        /// What Unity's serialisation gives every scene script: public arrays left unset are empty,
        /// strings are "", fields of [Serializable] classes hold an instance.
        /// </summary>
        static void Serialized(GameObject go)
        {
            foreach (MonoBehaviour c in go.GetComponentsInChildren<MonoBehaviour>(true))
                Serialized((object)c, 0);
        }

        static void Serialized(object o, int depth)
        {
            // Nesting stops past depth 4 here, so a [Serializable] field nested deeper than that
            // stays null, while Unity keeps creating nested serializable instances further down.
            if (o == null || depth > 4)
                return;
            // Only public instance fields are visited, unlike Unity. A private field marked
            // [SerializeField] is left untouched here, although Unity serialises it. A public
            // field marked [NonSerialized] is still filled here, although Unity leaves it as the
            // constructor set it.
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsInitOnly)
                    continue;
                Type t = f.FieldType;
                object v = f.GetValue(o);
                // Only arrays are given an empty value. A null List<T> field stays null here,
                // where Unity's serialisation gives it an empty list.
                if (v == null && t.IsArray)
                    f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (v == null && t == typeof(string))
                    f.SetValue(o, "");
                else if (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && t != typeof(string) && !t.IsArray
                    && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t))
                {
                    if (v == null)
                    {
                        v = Activator.CreateInstance(t);
                        f.SetValue(o, v);
                    }
                    Serialized(v, depth + 1);
                }
            }
        }
    }
}
