// Part of the Unity-player stand-in (stubs/Player): the "Loading" scene and the menu side of the
// "Game" scene, the scene editor's work written as code (wiring.md Part 1). Names are the ones
// the code's SwitchPage calls use; strings and sprite names are placeholders (blank art).
using UnityEngine;

namespace Player
{
    static class Scenes
    {
        /// <summary>"Loading": LoadingScreen on its LoadingObject, with the ProgressBar slider.</summary>
        public static void BuildLoading()
        {
            GameObject loading = SceneKit.Child(null, "LoadingObject");
            LoadingScreen screen = loading.AddComponent<LoadingScreen>();
            screen.LoadingObject = loading;
            SceneKit.Fill(screen);
        }

        /// <summary>"Game": GamePlay first (its Awake must precede MenuManager's), then the menu.</summary>
        public static void BuildGame()
        {
            GameObject gameRoot = GameSide.Build();
            GamePlay gamePlay = gameRoot.GetComponent<GamePlay>();

            // Item templates: active objects under an inactive root outside the pages, so a clone is
            // a fresh object and Show's recursive activation never reaches them.
            GameObject templates = SceneKit.Child(null, "Templates");
            templates.SetActive(false);

            SceneKit.Add<FadeScreen>(null, "FadeScreen");

            GameObject menuObject = SceneKit.Child(null, "MenuManager");
            MenuManager menu = menuObject.AddComponent<MenuManager>();
            menu.DefaultPage = "LoginPage";
            menu.MessageBox = Box(menuObject, "MessageBox");
            // The prefabs are shared with GamePlay, as in the editor (the game side builds them).
            menu.AudioManagerPrefab = gamePlay.AudioManagerPrefab;
            menu.AvatarManagerPrefab = gamePlay.AvatarManagerPrefab;

            GameObject settings = Settings(menuObject).gameObject;
            menu.Pages = new MenuPage[]
            {
                Login(menuObject, templates),
                Registration(menuObject),
                FindPwd(menuObject),
                Lobby(menuObject, templates),
                Table(menuObject, templates),
                Ranking(menuObject, templates),
                Page<UserDataPage>(menuObject, "UserDataPage"),
                ModifyHeadIcon(menuObject),
                BindPhone(menuObject),
                ChangePassword(menuObject),
                Help(menuObject),
                settings.GetComponent<SettingsPage>(),
                Friends(menuObject),
            };

            // SettingsPage's Awake needs the AudioManager (wiring.md §2 item 5).
            settings.SetActiveRecursively(false);
        }

        // ---- helpers -------------------------------------------------------------------------

        /// <summary>A page: PageName, a UIPanel on the page object, the fields filled.</summary>
        static T Page<T>(GameObject menu, string name) where T : MenuPage
        {
            GameObject go = SceneKit.Child(menu, name);
            go.AddComponent<UIPanel>();
            T page = go.AddComponent<T>();
            page.PageName = name;
            return SceneKit.Fill(page);
        }

        static MessageBox Box(GameObject parent, string name)
        {
            return SceneKit.Add<MessageBox>(parent, name);
        }

        /// <summary>Puts objects under a panel, so they show and hide with it.</summary>
        static void Under(Component parent, params Component[] children)
        {
            foreach (Component c in children)
                c.transform.parent = parent.transform;
        }

        /// <summary>A label the scroll views drag by: its BoxCollider takes the text height.</summary>
        static void Collider(UILabel label)
        {
            label.gameObject.AddComponent<BoxCollider>();
        }

        static void Receiver(UICheckbox box, Component receiver, string function, bool startsChecked)
        {
            box.eventReceiver = receiver.gameObject;
            box.functionName = function;
            box.startsChecked = startsChecked;
        }

        static UICheckbox Tab(GameObject parent, string name, Transform group, Component receiver, string function, bool on)
        {
            UICheckbox box = SceneKit.Add<UICheckbox>(parent, name);
            Receiver(box, receiver, function, on);
            box.radioButtonRoot = group;
            return box;
        }

        static void Password(params UIInput[] inputs)
        {
            foreach (UIInput input in inputs)
                input.isPassword = true;
        }

        // ---- pages ---------------------------------------------------------------------------

        static MenuPage Login(GameObject menu, GameObject templates)
        {
            LoginPage page = Page<LoginPage>(menu, "LoginPage");
            Receiver(page.RememberPasswordCheckBox, page, "RememberPassword_Changed", true);
            Receiver(page.AutoLoginCheckBox, page, "AutoLogin_Changed", false);
            Password(page.PasswordInput);
            Under(page.NotePanel, page.NoteLabel);

            AnnouncementItem item = SceneKit.Add<AnnouncementItem>(templates, "AnnouncementItem");
            page.Announcement.ItemTemplate = item.gameObject;
            Collider(page.DetailsPanel.DetailsLabel);
            Collider(page.UpdateNote.ContentLabel);
            return page;
        }

        static MenuPage Registration(GameObject menu)
        {
            RegistrationPage page = Page<RegistrationPage>(menu, "RegistrationPage");
            Password(page.PasswordInput, page.ConfirmedPasswordInput);
            return page;
        }

        static MenuPage FindPwd(GameObject menu)
        {
            FindPwdPage page = Page<FindPwdPage>(menu, "FindPwdPage");
            Under(page.GamemAccountPage.transform, page.AccountInput);
            Under(page.FindWayPage.transform, page.BindMobile.transform, page.BindEmail.transform,
                page.BoundPhoneLabel, page.EmailButton, page.SMSButton);
            Under(page.SMSFindPage.transform, page.VerifyCodeInput, page.CountdownLabel, page.GetVerifyCodeButton);
            Under(page.SettingPwdPage.transform, page.NewPasswordInput, page.ConfirmPasswordInput);
            Password(page.NewPasswordInput, page.ConfirmPasswordInput);
            return page;
        }

        static MenuPage Lobby(GameObject menu, GameObject templates)
        {
            MainPage page = Page<MainPage>(menu, "MainPage");
            page.ExitPage.gameObject.AddComponent<ExitPage>();
            page.SysMessagePage.AddComponent<SystemMessage>();
            Under(page.GetBoxPage, page.GetGoldLabel);
            Under(page.SysMessagePage.transform, page.MessageTitleLabel, page.MessageDetailScrollView);
            Under(page.MessageDetailScrollView, page.MessageContentLabel);
            Collider(page.MessageContentLabel);
            Under(page.GetFreeGoldButton, page.ContentLabel);

            page.RoomItems = new RoomItem[4];
            for (int i = 0; i < 4; i++)
                page.RoomItems[i] = SceneKit.Add<RoomItem>(page.gameObject, "Room" + (i + 1));

            MessageItem item = SceneKit.Add<MessageItem>(templates, "MessageItem");
            page.MessagePage.ItemTemplate = item.gameObject;
            return page;
        }

        static MenuPage Table(GameObject menu, GameObject templates)
        {
            TablePage page = Page<TablePage>(menu, "TablePage");
            page.RoomTypeSprites = new string[] { "room_trainee", "room_junior", "room_midlevel", "room_senior" };

            TableItem item = SceneKit.Add<TableItem>(templates, "TableItem");
            // SetUser indexes the labels by the chair id, and chairs are 1-6: slot 0 stays unused.
            item.PlayerNameLabels = new UILabel[7];
            item.PlayerIconSprites = new UISprite[7];
            for (int i = 0; i < 7; i++)
            {
                GameObject chair = SceneKit.Child(item.gameObject, "Chair" + i);
                item.PlayerIconSprites[i] = SceneKit.Add<UISprite>(chair, "Icon");
                item.PlayerNameLabels[i] = SceneKit.Add<UILabel>(chair, "Name");
            }
            page.ItemTemplate = item.gameObject;
            return page;
        }

        static MenuPage Ranking(GameObject menu, GameObject templates)
        {
            RankingPage page = Page<RankingPage>(menu, "Rankingpage");
            GameObject group = SceneKit.Child(page.gameObject, "Tabs");
            page.GoldCheckBox.transform.parent = group.transform;
            Receiver(page.GoldCheckBox, page, "GoldTab_OnActivate", true);
            page.GoldCheckBox.radioButtonRoot = group.transform;
            Tab(group, "LevelCheckBox", group.transform, page, "LevelTab_OnActivate", false);
            Tab(group, "RewardCheckBox", group.transform, page, "RewardTab_OnActivate", false);

            RankingItem item = SceneKit.Add<RankingItem>(templates, "RankingItem");
            page.ItemTemplate = item.gameObject;
            return page;
        }

        static MenuPage ModifyHeadIcon(GameObject menu)
        {
            ModifyHeadIconPage page = Page<ModifyHeadIconPage>(menu, "ModifyHeadIconPage");
            page.HeadIcons = new UISprite[]
            {
                SceneKit.Add<UISprite>(page.BorderDisPlay1, "FemaleIcon"),
                SceneKit.Add<UISprite>(page.BorderDisPlay2, "MaleIcon"),
            };
            return page;
        }

        static MenuPage BindPhone(GameObject menu)
        {
            BindPhonepage page = Page<BindPhonepage>(menu, "BindPhonepage");
            page.DisabledAuthCodeSprite = "authcode_disabled";
            page.InitialAuthCodeSprites = new string[] { "authcode_normal", "authcode_hover", "authcode_pressed" };
            page.RetryAuthCodeSprites = new string[] { "retry_normal", "retry_hover", "retry_pressed" };
            page.GetAuthCodeButton.normalSprite = "authcode_normal";
            Under(page.GetAuthCodeButton, page.GetAuthCodeTimeLabel);
            return page;
        }

        static MenuPage ChangePassword(GameObject menu)
        {
            ChangePasswordPage page = Page<ChangePasswordPage>(menu, "ChangePasswordPage");
            Password(page.OldPwdInput, page.PasswordInput, page.ConfirmedPwdInput);
            Receiver(page.check, page, "Checkbox_Clicked", false);
            return page;
        }

        static MenuPage Help(GameObject menu)
        {
            HelpPage page = Page<HelpPage>(menu, "HelpPage");
            GameObject group = SceneKit.Child(page.gameObject, "Tabs");
            Under(group.transform, page.CheackBox1, page.CheackBox2, page.CheackBox3);
            foreach (UICheckbox box in new[] { page.CheackBox1, page.CheackBox2, page.CheackBox3 })
                box.radioButtonRoot = group.transform;
            Receiver(page.CheackBox1, page, "GameIntrodudeButton_Clicked", true);
            Receiver(page.CheackBox2, page, "RankButton_Clicked", false);
            Receiver(page.CheackBox3, page, "SuggestButton_Clicked", false);
            Under(page.SuggestPanel, page.Phoneinput, page.FeedbackInput);
            return page;
        }

        static SettingsPage Settings(GameObject menu)
        {
            return Page<SettingsPage>(menu, "SettingsPage");
        }

        static MenuPage Friends(GameObject menu)
        {
            FriendListPage page = Page<FriendListPage>(menu, "FriendList");
            Under(page.FriendTabPage, page.FriendListPanel, page.NoFriendPanel);
            Under(page.FindTabPage, page.FindInputPanel, page.FindResultPanel);
            return page;
        }
    }
}
