/*
 * Wraps the game's HTTP web calls as Unity coroutines on a single persistent component, built by
 * Initialize and reached through Instance. Each public method builds a URL or a WWWForm and starts
 * a coroutine. Simple calls go through the generic GET/POST jobs, which turn the reply's JSON
 * "status" into a message by looking it up in one of the static per-feature maps, with an empty
 * string meaning success. Richer calls take the parsed JSONObject (null on failure) in a lambda
 * that pulls out the fields it needs. The version check hands downloaded XML through mVersionXml
 * to Update, which parses it on a later frame.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// Callers should use Instance after Initialize rather than adding this component themselves,
/// because the static error maps are filled in Awake.
/// </summary>
public class NetService : MonoBehaviour
{
    // 服务器地址
    public const string SERVER_URL = "ls.forest.gameportal.example";
    // 服务器端口
    public const int SERVER_PORT = 7001;

    // HTTP地址
    public const string APPSTORE_SERVER_URL = "http://m.gameportal.example/mobilepay/default/index?uid={0}&username={1}&pay_channel=3";
    /// <summary>
    /// The placeholders use printf-style positional syntax (%1$d, %2$d, %3$s), not .NET {0} items,
    /// so string.Format would leave them unchanged.
    /// </summary>
    public const string REWARD_PAGE_URL = "http://m.gameportal.example/mobilemall/default/index?uid=%1$d&time=%2$d&token=%3$s";
    public const string REWARD_MY_ORDERS_URL = "http://m.gameportal.example/mobilemall/order/list?uid=%1$d&time=%2$d&token=%3$s";
    /// <summary>
    /// This is the start of REWARD_MY_ORDERS_URL up to and including the "?", without any query
    /// parameters.
    /// </summary>
    public const string REWARD_MY_ORDERS_PREFIX = "http://m.gameportal.example/mobilemall/order/list?";
    public const string MORE_GAMES_URL = "http://m.gameportal.example/moregame/forest.html";
    public const string REGISTRATION_URL = "http://m.gameportal.example/default/imobileuser/register";
    public const string REGISTRATION_PUBLIC_KEY = "<registration-key>";  // 注册公钥
    /// <summary>
    /// This value is posted as the "type" field in RegisterAccountJob and is also hashed into the
    /// registration token, so both must agree.
    /// </summary>
    public const int REGISTRATION_TYPE = 2;  // 0:web 1:ios 2:android 3 wp
    public const string GET_RANKING_LIST_URL = "http://m.gameportal.example/forest/slwhmobilerank.txt";
    public const string GET_ANNOUNCEMENT_URL = "http://m.gameportal.example/default/mobilenews/index";

    /// <summary>
    /// CheckBindPhoneStatus fills {0} with the user id and {1} with the user name.
    /// </summary>
    public const string CHECK_AUTH_CODE_URL = "http://m.gameportal.example/default/imobileuser/mobile?uid={0}&username={1}";    // 检测校验码
    public const string GET_AUTH_CODE_URL = "http://m.gameportal.example/default/imobileuser/mobilecode";       // 绑定手机：第一步：获取验证码
    public const string POST_AUTH_CODE_URL = "http://m.gameportal.example/default/imobileuser/mobile";          // 绑定手机：第二步: 执行绑定操作
    public const string POST_FEEDBACK_URL = "http://mmis.gameportal.example/applestore/appsuggestion/addsuggestions"; // 发送反馈意见

    /// <summary>
    /// GetMessages fills {0} with the user id.
    /// </summary>
    public const string GET_MESSAGES_URL = "http://m.gameportal.example/default/mobilemessage/index?uid={0}"; // 获取消息列表
    /// <summary>
    /// The message id comes first and the user id second, and MarkMessageAsRead passes its
    /// arguments in that order.
    /// </summary>
    public const string MARK_MESSAGE_READ_URL = "http://m.gameportal.example/default/mobilemessage/detail?id={0}&uid={1}"; // 将消息标记为已读

    public const string CHANGE_PASSWORD_URL = "http://m.gameportal.example/default/imobileuser/modifypwd";               // 修改密码
    public const string GET_ACCOUNT_BIND_INFO_URL = "http://m.gameportal.example/default/imobileuser/getpassword";       // 获取账号的绑定信息。（包括是否绑定邮箱、绑定的邮箱、是否绑定手机以及绑定的手机）
    /// <summary>
    /// FindPasswordByEmail puts the account name into {0} as it is.
    /// </summary>
    public const string FIND_PASSWORD_EMAIL_URL = "http://m.gameportal.example/default/imobileuser/getpasswordbyemail?username={0}";                // 通过邮箱找回密码
    /// <summary>
    /// GetVerifyCodeForFindPassword puts the account name into {0} in the same way.
    /// </summary>
    public const string GET_VERIFYCODE_FOR_FIND_PASSWORD_URL = "http://m.gameportal.example/default/imobileuser/getpasswordbycellphone?username={0}";     // 通过手机找回密码：步骤一：获取验证码
    public const string POST_VERIFYCODE_FOR_FIND_PASSWORD_URL = "http://m.gameportal.example/default/imobileuser/getpasswordbycellphone";       // 通过手机找回密码：步骤二：验证码校验成功
    public const string RESET_PASSWORD_URL = "http://m.gameportal.example/default/imobileuser/resetPassword";                      // 通过手机找回密码：步骤三：重置密码


    /// <summary>
    /// GetUserInfo fills {0} with the numeric user id.
    /// </summary>
    public const string GET_USER_DETAILS_URL = "http://m.gameportal.example/default/imobileuser/getuserinfo?uid={0}";           // 获取玩家余额信息
    public const string GET_GAME_VERSION_URL = "http://m.gameportal.example/forest/Version.txt";           // 获取游戏版本信息
    public const string GET_RECHARGE_INFO_URL = "http://m.gameportal.example/forest/Info.txt";             // 获取充值档位信息

    // 网络错误状态映射表
    static Dictionary<int, string> sRegisterErrorInfoMap = new Dictionary<int, string>();
    /// <summary>
    /// Each map turns a server status code into a message shown to the user. GeneralGetJob and
    /// GeneralPostJob pick the map passed in by the caller, and every instance shares these static
    /// maps.
    /// </summary>
    static Dictionary<int, string> sBindPhoneErrorInfoMap = new Dictionary<int, string>();
    static Dictionary<int, string> sPostFeedbackErrorInfoMap = new Dictionary<int, string>();
    static Dictionary<int, string> sChangePasswordErrorInfoMap = new Dictionary<int, string>();
    static Dictionary<int, string> sFindPasswordErrorInfoMap = new Dictionary<int, string>();
    static Dictionary<int, string> sGetUserInfoErrorInfoMap = new Dictionary<int, string>();

    // JSON数据解析回调函数类型
    public delegate void JSONDataCallback(JSONObject result);

    // 通用网络响应回调函数类型
    public delegate void NetCallback(string resultMessage);
    /// <summary>
    /// The raw response text and the caller's userData, passed through unchanged.
    /// </summary>
    public delegate void ParseJSONDataCallback(string rawJSONData, object userData);
    public delegate void RegistrationCallback(string resultMessage);
    public delegate void AnnouncementCallback(List<Announcement.Message> messages, object userData);
    public delegate void GetMessageListCallback(List<Message> messages, object userData);
    /// <summary>
    /// result is empty on success. email and phone stay empty unless the server marks that binding
    /// as valid.
    /// </summary>
    public delegate void GetAccountBindInfoCallback(string result, string email, string phone);
    /// <summary>
    /// userInfo is non-null only when the status was success and the reply held a "userinfo"
    /// object.
    /// </summary>
    public delegate void GetUesrInfoCallback(string result, PlayerInfo userInfo);

    /// <summary>
    /// 获取当前单例实例
    /// </summary>
    public static NetService Instance
    {
        get
        {
            // Stays null until Initialize has run.
            return sInstance;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Initialize()
    {
        // The null check makes repeated calls create only one instance.
        if (sInstance == null)
        {
            GameObject go = new GameObject("NetService");
            // DontDestroyOnLoad keeps the object, and its running coroutines, alive across scene
            // loads.
            GameObject.DontDestroyOnLoad(go);
            // AddComponent runs Awake right away, so the error maps are filled before Initialize
            // returns.
            sInstance = go.AddComponent<NetService>();
        }
    }

    /// <summary>
    /// 服务器上是否有新的游戏版本
    /// </summary>
    public bool HasNewVersion
    {
        get
        {
            // The null check is needed because Update can set mLatestVersion to null. The
            // comparison uses GameVersion's < operator.
            return mLatestVersion != null && mCurrentVersion < mLatestVersion;
        }
    }

    /// <summary>
    /// 本机客户端版本
    /// </summary>
    /// <value>The current version.</value>
    public GameVersion CurrentVersion
    {
        get
        {
            return mCurrentVersion;
        }
    }

    /// <summary>
    /// 服务器认为的本客户端版本的新版本号
    /// </summary>
    /// <value>The latest version.</value>
    public GameVersion NewVersion
    {
        get
        {
            return mLatestVersion;
        }
    }

    /// <summary>
    /// Either the baseline from version.xml or the current version, replaced in Update by what the
    /// server sends.
    /// </summary>
    private GameVersion mLatestVersion;
    private GameVersion mCurrentVersion;
    /// <summary>
    /// Carries downloaded XML from GetGameVersionJob to Update. An empty string means nothing is
    /// waiting.
    /// </summary>
    string mVersionXml = string.Empty;
    /// <summary>
    /// Stays set for the component's lifetime and only affects how Update treats a download.
    /// </summary>
    private bool mIgnoreNewVersion;

    /// <summary>
    /// 忽略新的版本
    /// </summary>
    public void IgnoreNewVersion()
    {
        // Takes effect only when Update next processes a downloaded version XML. A version already
        // in mLatestVersion is left as it is.
        mIgnoreNewVersion = true;
    }

    /// <summary>
    /// Status codes are only unique within one map. For example, 2002 means a taken nickname when
    /// registering but a missing phone number when binding.
    /// </summary>
    void Awake()
    {
        sRegisterErrorInfoMap.Add(1000, "注册成功");
        sRegisterErrorInfoMap.Add(1001, "必须填写账号");
        sRegisterErrorInfoMap.Add(1002, "账号已存在");
        sRegisterErrorInfoMap.Add(1003, "账号必须在5-20个字符之间");
        sRegisterErrorInfoMap.Add(1004, "账号不能以数字开头");
        sRegisterErrorInfoMap.Add(1005, "账号只能由字母（Aa~Zz）或数字组成");
        sRegisterErrorInfoMap.Add(1006, "密码太短了，最少6位");
        sRegisterErrorInfoMap.Add(1007, "密码太长了，最多16位");
        sRegisterErrorInfoMap.Add(1008, "必须输入密码");
        sRegisterErrorInfoMap.Add(1009, "两次密码输入不一致，请重新输入");
        sRegisterErrorInfoMap.Add(1010, "请输入确认密码");
        sRegisterErrorInfoMap.Add(2001, "必须填写昵称");
        sRegisterErrorInfoMap.Add(2002, "游戏昵称已存在");
        sRegisterErrorInfoMap.Add(2003, "昵称必须在5-20个字符之间");
        sRegisterErrorInfoMap.Add(2004, "昵称不能以数字开头");
        sRegisterErrorInfoMap.Add(2005, "昵称只能由中文、字母（Aa~Zz）或数字组成");
        sRegisterErrorInfoMap.Add(2006, "昵称不可与自己的账号相同");
        sRegisterErrorInfoMap.Add(3001, "达到同一IP单日最大注册量");
        sRegisterErrorInfoMap.Add(3002, "非法提交");
        sRegisterErrorInfoMap.Add(3003, "请勿频繁提交，稍后再试");
        sRegisterErrorInfoMap.Add(3004, "您在24小时内注册帐号数量过多");
        sRegisterErrorInfoMap.Add(3005, "注册失败");
        sRegisterErrorInfoMap.Add(3006, "您在24小时内注册帐号数量过多");

        sBindPhoneErrorInfoMap.Add(1000, "绑定成功");
        sBindPhoneErrorInfoMap.Add(1001, "该账号不存在");
        sBindPhoneErrorInfoMap.Add(1013, "验证码获取失败，发送短信24小时内不超过3条");
        sBindPhoneErrorInfoMap.Add(2001, "该账号手机已绑定");
        sBindPhoneErrorInfoMap.Add(2002, "请输入手机号");
        sBindPhoneErrorInfoMap.Add(2003, "该号码已被其他账户绑定");
        sBindPhoneErrorInfoMap.Add(2004, "验证码获取失败");
        sBindPhoneErrorInfoMap.Add(2005, "请输入验证码");
        sBindPhoneErrorInfoMap.Add(2006, "您输入的校验码有误，请重新输入");

        // Feedback is the only map that uses 0 for success. In this map 1001 and 1002 mean
        // failure.
        sPostFeedbackErrorInfoMap.Add(0, "成功");
        sPostFeedbackErrorInfoMap.Add(1001, "失败");
        sPostFeedbackErrorInfoMap.Add(1002, "一天只允许提交3次");

        sChangePasswordErrorInfoMap.Add(1000, "修改密码成功");
        sChangePasswordErrorInfoMap.Add(1001, "该账号不存在");
        sChangePasswordErrorInfoMap.Add(3001, "请输入旧密码");
        // Password-change codes are read from this map by GeneralPostJob when ChangePassword's
        // reply status is not success.
        sChangePasswordErrorInfoMap.Add(2002, "请输入新密码");
        sChangePasswordErrorInfoMap.Add(3003, "密码太短了，最少6位");
        sChangePasswordErrorInfoMap.Add(3004, "密码太长了，最多16位");
        sChangePasswordErrorInfoMap.Add(3005, "请输入确认密码");
        sChangePasswordErrorInfoMap.Add(3006, "新密码与确认密码不相等");
        sChangePasswordErrorInfoMap.Add(3007, "该账号已被锁定，不可修改密码");
        sChangePasswordErrorInfoMap.Add(3008, "旧密码输入不正确");
        sChangePasswordErrorInfoMap.Add(3009, "密码修改失败");
        sChangePasswordErrorInfoMap.Add(3010, "未提交修改密码请求");

        sFindPasswordErrorInfoMap.Add(1000, "成功");
        sFindPasswordErrorInfoMap.Add(1001, "该账号不存在");
        sFindPasswordErrorInfoMap.Add(1002, "提交失败");
        sFindPasswordErrorInfoMap.Add(1003, "未绑定邮箱");
        sFindPasswordErrorInfoMap.Add(1004, "未绑定手机");
        sFindPasswordErrorInfoMap.Add(1005, "校验码不正确");
        sFindPasswordErrorInfoMap.Add(1006, "您的账户处于锁定状态，无法提交信息");
        sFindPasswordErrorInfoMap.Add(1007, "密码修改失败");
        sFindPasswordErrorInfoMap.Add(1008, "密码太短了，最少6位");
        sFindPasswordErrorInfoMap.Add(1009, "密码太长了，最多16位");
        sFindPasswordErrorInfoMap.Add(1010, "请输入确认密码");
        sFindPasswordErrorInfoMap.Add(1011, "两次密码输入不一致，请重新输入");
        sFindPasswordErrorInfoMap.Add(1012, "必须输入密码");

        sGetUserInfoErrorInfoMap.Add(1000, "成功");
        sGetUserInfoErrorInfoMap.Add(4001, "获取失败");

    }

    /// <summary>
    /// Runs every frame, but does work only on the frame after a version download has stored text
    /// in mVersionXml.
    /// </summary>
    void Update()
    {
        if (!string.IsNullOrEmpty(mVersionXml))
        {
            if (!mIgnoreNewVersion)
            {
                // Takes whatever the parse returns. A null result makes HasNewVersion false.
                mLatestVersion = GameVersion.LoadVersionFromXml(mVersionXml);
            }
            else
            {
                // When the user has chosen to ignore the prompt, the downloaded version is kept
                // only if it is strictly newer than the running client.
                GameVersion ignore = GameVersion.LoadVersionFromXml(mVersionXml);
                if (ignore != null && mCurrentVersion < ignore)
                {
                    mLatestVersion = ignore;

                    // Saving the accepted XML lets the next GetGameVersionFromServer call use it
                    // as the baseline latest version.
                    string versionFile = System.IO.Path.Combine(Application.persistentDataPath, "version.xml");
                    try
                    {
                        // FileMode.Create overwrites any existing version.xml. I/O errors are only
                        // logged, and the version is kept in memory either way.
                        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(new System.IO.FileStream(versionFile, System.IO.FileMode.Create)))
                        {
                            sw.Write(mVersionXml);
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log(e.Message);
                    }

                }
                else
                {
                    // A version that is not newer, or XML that does not parse, clears the latest
                    // version so no update is reported.
                    mLatestVersion = null;
                }
            }

            if (HasNewVersion)
            {
                Debug.Log(string.Format("New version [{0}] is found!", mLatestVersion.Version));
            }

            // Clearing the text means each download is processed only once.
            mVersionXml = string.Empty;
        }
    }

    /// <summary>
    /// 注册账号 
    /// </summary>
    public void RegisterAccount(string account, string password, string nickname, RegistrationCallback callback)
    {

        // Returns at once; the callback runs after the request finishes.
        StartCoroutine(RegisterAccountJob(account, password, nickname, callback));
    }

    /// <summary>
    /// 获取最新的排行榜
    /// </summary>
    public void RequestRankingList(ParseJSONDataCallback callback, object userData)
    {
        // The ranking text is handed over raw, and the callback is not run if the request reports
        // an error.
        StartCoroutine(LoadTextFromUrl(callback, userData, GET_RANKING_LIST_URL));
    }

    /// <summary>
    /// 获取充值档位信息
    /// </summary>
    public void RequestRechargeInfo(ParseJSONDataCallback callback, object userData)
    {
        // Works the same as RequestRankingList, but for the recharge tier file.
        StartCoroutine(LoadTextFromUrl(callback, userData, GET_RECHARGE_INFO_URL));
    }

    /// <summary>
    /// 获取服务器公告
    /// </summary>
    public void GetAnnouncement(AnnouncementCallback callback, object userData)
    {
        // Announcements are cached in Announcement.Messages. When the cache is not empty the
        // callback runs synchronously inside this call; otherwise it runs after the download.
        if (Announcement.Messages.Count == 0)
        {
            StartCoroutine(GetAnnouncementJob(callback, userData));
        }
        else
        {
            if (callback != null)
            {
                callback(Announcement.Messages, userData);
            }
        }
    }

    /// <summary>
    /// 获取站内信列表
    /// </summary>
    public void GetMessages(uint userId, GetMessageListCallback callback, object userData)
    {
        StartCoroutine(GeneralGetJob(
            string.Format(GET_MESSAGES_URL, userId),
            (JSONObject data) =>
            {
                // Gives null when data is null or the status is not success. That null reaches
                // Message.UpdateMessages and the callback as well.
                List<Message> messages = ParseMessageList(data);
                Message.UpdateMessages(messages);
                if (callback != null)
                {
                    callback(messages, userData);
                }
            }
        ));
    }

    /// <summary>
    /// 将消息标记为已读
    /// </summary>
    public void MarkMessageAsRead(uint userId, uint messageId)
    {
        // The reply is only logged, so a failure here goes unnoticed by the caller.
        StartCoroutine(GeneralGetJob(
            string.Format(MARK_MESSAGE_READ_URL, messageId, userId),
            (JSONObject data) =>
            {
                // data is null when the request failed or the reply was no JSON.
                if (data != null)
                {
                    Debug.Log(data["status"].str);
                }
            }
        ));
    }

    /// <summary>
    /// 获取绑定手机验证码
    /// </summary>
    public void GetAutorizationCode(uint userId, string cellphone, NetCallback callback)
    {
        // Sends the code request to the bound phone number, and reads the result through the
        // bind-phone map (1013 means the three-texts-per-24-hours limit).
        WWWForm form = new WWWForm(); ;
        form.AddField("uid", userId.ToString());
        form.AddField("cellphone", cellphone);
        StartCoroutine(GeneralPostJob(
            GET_AUTH_CODE_URL,
            form,
            callback,
            sBindPhoneErrorInfoMap
        ));
    }

    /// <summary>
    /// 检测手机绑定状态
    /// </summary>
    public void CheckBindPhoneStatus(uint userId, string userName, NetCallback callback)
    {
        // A GET whose status is decoded with the same bind-phone map as the two POST steps.
        StartCoroutine(GeneralGetJob(
            string.Format(CHECK_AUTH_CODE_URL, userId, userName),
            callback,
            sBindPhoneErrorInfoMap
        ));
    }

    /// <summary>
    /// 提交短信验证码
    /// </summary>
    public void PostAutorizationCode(uint userId, string cellphone, string verifyCode, NetCallback callback)
    {
        // The second binding step posts the same uid and cellphone as the first step, together
        // with the code the user typed.
        WWWForm form = new WWWForm();
        form.AddField("uid", userId.ToString());
        form.AddField("cellphone", cellphone);
        form.AddField("vcode", verifyCode);
        StartCoroutine(GeneralPostJob(
            POST_AUTH_CODE_URL,
            form,
            callback,
            sBindPhoneErrorInfoMap
        ));
    }

    /// <summary>
    /// 提交反馈意见
    /// </summary>
    /// <param name="userId">登录后为: nUserId, 未登录为: 0.</param>
    /// <param name="account">登录后为: sAccount, 未登录为: "".</param>
    /// <param name="content">反馈的内容</param>
    /// <param name="cellphone">登录后为: sCellPhone, 未登录为: "".</param>
    public void PostFeedback(uint userId, string account, string content, string cellphone, NetCallback callback)
    {
        // The device's unique identifier is sent as mobile_misid, so anonymous feedback (userId 0)
        // can still be told apart by device.
        WWWForm form = new WWWForm();
        form.AddField("uid", userId.ToString());
        form.AddField("mobile_misid", SystemInfo.deviceUniqueIdentifier);
        form.AddField("username", account);
        form.AddField("content", content);
        form.AddField("mobile", cellphone);
        form.AddField("game_type", "1");  // 森林舞会应用游戏类型固定为 1
        StartCoroutine(GeneralPostJob(
            POST_FEEDBACK_URL,
            form,
            callback,
            sPostFeedbackErrorInfoMap
            ));
    }

    /// <summary>
    /// 修改登录密码
    /// </summary>
    public void ChangePassword(uint userId, string oldPassword, string newPassword, NetCallback callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("uid", userId.ToString());
        form.AddField("oldpwd", oldPassword);
        form.AddField("newpwd", newPassword);
        // The confirmation field gets the same value as the new password, so callers pass the new
        // password only once.
        form.AddField("confirmpwd", newPassword);
        StartCoroutine(GeneralPostJob(
            CHANGE_PASSWORD_URL,
            form,
            callback,
            sChangePasswordErrorInfoMap
            ));
    }

    /// <summary>
    /// 获取账号的绑定信息
    /// </summary>
    /// <param name="callback">回调函数</param>
    public void GetAccountBindInfo(string account, GetAccountBindInfoCallback callback)
    {
        // Uses the JSON overload of GeneralPostJob, because the reply carries email and phone
        // fields besides the status.
        WWWForm form = new WWWForm();
        form.AddField("username", account);
        StartCoroutine(GeneralPostJob(
            GET_ACCOUNT_BIND_INFO_URL,
            form,
            (JSONObject data) =>
            {
                string errorMessage = string.Empty;
                string emailMessage = string.Empty;
                string phoneMessage = string.Empty;
                if (data != null)
                {
                    // GetStatusCode returns -1 when status is missing or not numeric, and that
                    // falls into the failure branch.
                    int status = GetStatusCode(data);
                    if (status == (int)ErrorCode.NEC_SUCCESS)  // 成功
                    {
                        // A missing or non-numeric flag becomes -1, so only a literal 1 counts as
                        // a bound email or phone.
                        int email_valid = GetInt(data, "email_valid");
                        int cellphone_valid = GetInt(data, "cellphone_valid");
                        if (email_valid == 1)
                        {
                            emailMessage = data["email"].str;
                        }
                        if (cellphone_valid == 1)
                        {
                            phoneMessage = data["cellphone"].str;
                        }
                    }
                    else  // 失败
                    {
                        // Failures are decoded with the find-password map. An unknown code,
                        // including -1, becomes "系统错误!".
                        if (!sFindPasswordErrorInfoMap.TryGetValue(status, out errorMessage))
                        {
                            errorMessage = "系统错误!";
                        }
                    }
                }
                else
                {
                    // A null data means the transport failed, the body was empty, or the reply was
                    // an HTML page.
                    errorMessage = "网络错误!";
                }
                if (callback != null)
                {
                    callback(errorMessage, emailMessage, phoneMessage);
                }
            }
        ));
    }

    /// <summary>
    /// 通过邮箱找回密码
    /// </summary>
    public void FindPasswordByEmail(string account, NetCallback callback)
    {
        StartCoroutine(GeneralGetJob(
            string.Format(FIND_PASSWORD_EMAIL_URL, account),
            callback,
            sFindPasswordErrorInfoMap
        ));
    }

    /// <summary>
    /// 通过手机找回密码：步骤一：获取验证码
    /// </summary>
    public void GetVerifyCodeForFindPassword(string account, NetCallback callback)
    {
        StartCoroutine(GeneralGetJob(
            string.Format(GET_VERIFYCODE_FOR_FIND_PASSWORD_URL, account),
            callback,
            sFindPasswordErrorInfoMap
        ));
    }

    /// <summary>
    /// 通过手机找回密码：步骤二：验证码校验
    /// </summary>
    public void PostVerifyCodeForFindPassword(string account, string verifyCode, NetCallback callback)
    {
        // Step two of the phone reset. The code checked here comes from
        // GetVerifyCodeForFindPassword.
        WWWForm form = new WWWForm();
        form.AddField("username", account);
        form.AddField("vcode", verifyCode);
        StartCoroutine(GeneralPostJob(
            POST_VERIFYCODE_FOR_FIND_PASSWORD_URL,
            form,
            callback,
            sFindPasswordErrorInfoMap
        ));
    }

    /// <summary>
    /// 通过手机找回密码：步骤三：重置密码
    /// </summary>
    public void ResetPassword(string account, string password, NetCallback callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", account);
        form.AddField("password", password);
        form.AddField("confirmpassword", password);
        // password_method "sms" marks this as the phone-code reset path. The confirmation field is
        // set to the same password.
        form.AddField("password_method", "sms");
        StartCoroutine(GeneralPostJob(
            RESET_PASSWORD_URL,
            form,
            callback,
            sFindPasswordErrorInfoMap
        ));
    }

    /// <summary>
    /// 获取玩家余额信息
    /// </summary>
    public void GetUserInfo(uint userId, GetUesrInfoCallback callback)
    {
        // Uses the JSON overload so the balance and statistics fields can be read from "userinfo".
        StartCoroutine(GeneralGetJob(
            string.Format(GET_USER_DETAILS_URL, userId),
            (JSONObject data) =>
            {
                PlayerInfo userInfo = null;
                string errorMessage = string.Empty;
                if (data != null)
                {
                    int status = GetStatusCode(data);
                    if (status == (int)ErrorCode.NEC_SUCCESS)  // 成功
                    {
                        // If the status is success but there is no "userinfo" object, the callback
                        // gets an empty error and a null userInfo, so callers should check both.
                        JSONObject subData = data["userinfo"];
                        if (subData != null)
                        {
                            userInfo = new PlayerInfo();
                            userInfo.SetUserInfo(userId, subData["username"].str, string.Empty);
                            // GetUInt returns 0 for a missing or non-numeric field, so a broken
                            // balance shows as zero rather than failing.
                            userInfo.Gold = GetUInt(subData, "golds");
                            userInfo.Money = GetUInt(subData, "money");
                            userInfo.Reward = GetUInt(subData, "coupons");
                            // Level passes 0 as the default, unlike GetInt's usual -1, so a
                            // missing grade shows as level 0.
                            userInfo.Level = GetInt(subData, "grade_value", 0);

                            JSONObject nickNameObj = subData["nick_user"];
                            if (nickNameObj != null)
                            {
                                // The nickname arrives URL-escaped; for example "a%20b" becomes "a
                                // b".
                                userInfo.Nickname = WWW.UnEscapeURL(nickNameObj.str);
                            }

                            // The counters i0 to i3 are read with the same zero default as the
                            // balances.
                            userInfo.WinCount = GetUInt(subData, "i0");
                            userInfo.TierCount = GetUInt(subData, "i1");
                            userInfo.LostCount = GetUInt(subData, "i2");
                            userInfo.WinOnce = GetUInt(subData, "i3");
                        }
                    }
                    else
                    {
                        // Unknown failure codes fall back to the network error text rather than a
                        // system error.
                        if (!sGetUserInfoErrorInfoMap.TryGetValue(status, out errorMessage))
                        {
                            errorMessage = "网络错误!";
                        }
                    }
                }
                else
                {
                    errorMessage = "网络错误!";
                }
                if (callback != null)
                {
                    callback(errorMessage, userInfo);
                }
            }
        ));
    }

    /// <summary>
    /// 获取游戏版本信息
    /// </summary>
    public void GetGameVersionFromServer()
    {
        // The current version must be set first, because both the fallbacks below and later
        // comparisons depend on it.
        mCurrentVersion = GameVersion.GetDefaultVersion();

        string versionFile = System.IO.Path.Combine(Application.persistentDataPath, "version.xml");
        if (System.IO.File.Exists(versionFile))
        {// 使用已下载的版本进行比较
            try
            {
                string fileContent = string.Empty;
                // Any error while opening or reading the file is caught and logged. mLatestVersion
                // then keeps whatever value it already had.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(new System.IO.FileStream(versionFile, System.IO.FileMode.Open)))
                {
                    fileContent = sr.ReadToEnd();
                }

                // An empty file leaves mLatestVersion unchanged.
                if (!string.IsNullOrEmpty(fileContent))
                {
                    mLatestVersion = GameVersion.LoadVersionFromXml(fileContent);
                    // 出错后使用当前版本设置最新版本
                    if (mLatestVersion == null)
                    {
                        // Using the current version as the latest keeps HasNewVersion false until
                        // a newer download arrives.
                        mLatestVersion = mCurrentVersion;
                    }
                }

            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        else
        {// 直接使用当前版本进行比较
            mLatestVersion = mCurrentVersion;
        }

        // The coroutine only stores the text; parsing happens in Update.
        StartCoroutine(GetGameVersionJob());
    }

    /// <summary>
    /// General functions for get.
    /// </summary>
    IEnumerator GeneralGetJob(string requestUrl, NetCallback callback, Dictionary<int, string> errorMap)
    {
        // The yield waits until the request finishes. Example outcomes with the bind-phone map: a
        // status of "2003" gives its message, "9999" gives "网络异常", a reply without status gives
        // "网络错误", an HTML page gives "系统错误!", and a transport error gives "网络错误".
        WWW www = new WWW(requestUrl);
        yield return www;
        if (callback != null)
        {
            string errorMessage = string.Empty;
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
            {
                if (www.text.StartsWith("<!DOCTYPE html") == false)
                {
                    JSONObject result = new JSONObject(www.text);
                    int errorCode = 0;
                    JSONObject statusObject = result["status"];
                    // Relies on JSONObject's conversion to bool to test whether a "status" entry
                    // exists.
                    if (statusObject)
                    {
                        string status = result["status"].str;
                        if (int.TryParse(status, out errorCode))
                        {
                            if (errorMap != null)
                            {
                                // Success leaves errorMessage empty, which tells the caller it
                                // succeeded. When errorMap is null, every numeric status, success
                                // included, turns into "网络异常".
                                if (errorCode != (int)ErrorCode.NEC_SUCCESS && !errorMap.TryGetValue(errorCode, out errorMessage))
                                {
                                    errorMessage = "网络异常";
                                }
                            }
                            else
                            {
                                errorMessage = "网络异常";
                            }
                        }
                        else
                        {
                            errorMessage = "网络异常";
                        }
                    }
                    else
                    {
                        errorMessage = "网络错误";
                    }
                }
                else
                {
                    errorMessage = "系统错误!";
                }
            }
            else
            {
                errorMessage = "网络错误";
            }
            // Runs once per request, and only when a callback was given; otherwise the reply is
            // discarded without being parsed.
            callback(errorMessage);
        }
    }


    /// <summary>
    /// General functions for get json data
    /// </summary>
    IEnumerator GeneralGetJob(string requestUrl, JSONDataCallback callback)
    {
        // JSON overload: the callback always runs when given, with null for a transport error, an
        // empty body, or an HTML page.
        WWW www = new WWW(requestUrl);
        yield return www;
        if (callback != null)
        {
            JSONObject result = null;
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text) && www.text.StartsWith("<!DOCTYPE html") == false)
            {
                result = new JSONObject(www.text);
            }
            callback(result);
        }
    }

    /// <summary>
    /// General functions for post.
    /// </summary>
    IEnumerator GeneralPostJob(string requestUrl, WWWForm form, NetCallback callback, Dictionary<int, string> errorMap)
    {
        // Works the same as the GET status job but sends the form as a POST body. Its HTML-page
        // message is "系统错误" without the "!".
        WWW www = new WWW(requestUrl, form);
        yield return www;
        if (callback != null)
        {
            string errorMessage = string.Empty;
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
            {
                if (www.text.StartsWith("<!DOCTYPE html") == false)
                {
                    JSONObject result = new JSONObject(www.text);
                    int errorCode = 0;
                    JSONObject statusObject = result["status"];
                    if (statusObject)
                    {
                        string status = result["status"].str;
                        if (int.TryParse(status, out errorCode))
                        {
                            if (errorMap != null)
                            {
                                if (errorCode != (int)ErrorCode.NEC_SUCCESS && !errorMap.TryGetValue(errorCode, out errorMessage))
                                {
                                    errorMessage = "网络异常";
                                }
                            }
                            else
                            {
                                errorMessage = "网络异常";
                            }
                        }
                        else
                        {
                            errorMessage = "网络异常";
                        }
                    }
                    else
                    {
                        errorMessage = "网络错误";
                    }
                }
                else
                {
                    errorMessage = "系统错误";
                }
            }
            else
            {
                errorMessage = "网络错误";
            }
            callback(errorMessage);
        }
    }

    /// <summary>
    /// General functions for post json data
    /// </summary>
    IEnumerator GeneralPostJob(string requestUrl, WWWForm form, JSONDataCallback callback)
    {
        // POST form of the JSON job; the null cases are the same as for the GET form.
        WWW www = new WWW(requestUrl, form);
        yield return www;
        if (callback != null)
        {
            JSONObject result = null;
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text) && www.text.StartsWith("<!DOCTYPE html") == false)
            {
                result = new JSONObject(www.text);
            }
            callback(result);
        }
    }

    /// <summary>
    /// Parse message list from data
    /// </summary>
    List<Message> ParseMessageList(JSONObject data)
    {
        // Returns null when data is null or the status is not success. Returns an empty list when
        // the status is success but there is no "lists" array.
        List<Message> messages = null;
        if (data != null)
        {
            int status = GetStatusCode(data);
            if (status == (int)ErrorCode.NEC_SUCCESS)  // 成功
            {
                messages = new List<Message>();
                JSONObject subData = data["lists"];
                if (subData != null)
                {
                    for (int i = 0; i < subData.list.Count; ++i)
                    {
                        JSONObject messageData = subData[i];
                        // The server's "title_list" becomes the message title and "title" becomes
                        // the manager field. All three text fields are URL-unescaped.
                        string title = WWW.UnEscapeURL(messageData["title_list"].str);
                        string manager = WWW.UnEscapeURL(messageData["title"].str);
                        string content = WWW.UnEscapeURL(messageData["message"].str);
                        string dateTime = messageData["created"].str;

                        string id = messageData["mid"].str;
                        string statusText = messageData["m_status"].str;
                        int statusValue = 0;
                        // A non-numeric id or m_status becomes 0. For example, m_status "1" gives
                        // read = true, while "0" or "abc" gives false.
                        int.TryParse(statusText, out statusValue);

                        uint messageId = 0;
                        uint.TryParse(id, out messageId);
                        messages.Add(new Message(messageId, title, content, manager, dateTime, statusValue == 0 ? false : true));
                    }
                }
            }
        }

        return messages;
    }

    /// <summary>
    /// 获取服务器公告
    /// </summary>
    IEnumerator GetAnnouncementJob(AnnouncementCallback callback, object userData)
    {
        // Unlike the generic jobs, this job does not check for an HTML page before parsing.
        WWW www = new WWW(GET_ANNOUNCEMENT_URL);
        yield return www;
        // With a null callback the reply is never parsed, so the cache stays empty.
        if (callback != null)
        {
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
            {
                JSONObject result = new JSONObject(www.text);
                // On failure the cache is not updated, but the callback still runs, with whatever
                // Announcement.Messages holds.
                Announcement.UpdateMessages(result);
            }
            callback(Announcement.Messages, userData);
        }
    }

    /// <summary>
    /// 获取MD5字符串
    /// </summary>
    public string MD5(string input)
    {
        // Hashes the UTF-8 bytes of the input (ASCIIEncoding.UTF8 is the inherited Encoding.UTF8).
        // The 16-byte digest becomes 32 lowercase hex characters, for example the byte 0x0A
        // becomes "0a".
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] bytValue, bytHash;
        bytValue = ASCIIEncoding.UTF8.GetBytes(input);
        bytHash = md5.ComputeHash(bytValue);

        string sRet = string.Empty;
        for (int i = 0; i < bytHash.Length; i++)
        {
            sRet += bytHash[i].ToString("x2");
        }

        return sRet;
    }

    /// <summary>
    /// 注册账号协同程序
    /// </summary>
    /// <returns>The account job.</returns>
    /// <param name="account">Account.</param>
    /// <param name="password">Password.</param>
    /// <param name="nickname">Nickname.</param>
    IEnumerator RegisterAccountJob(string account, string password, string nickname, RegistrationCallback callback)
    {
        // 获取手机设备ID
        string misid = SystemInfo.deviceUniqueIdentifier;
        // 设置上传PARAMS
        WWWForm form = new WWWForm();
        form.AddField("username", account);
        form.AddField("nick", nickname);
        form.AddField("password", password);
        form.AddField("confirmpassword", password);
        // The device identifier is both posted and hashed into the token, so the two values must
        // be the same string.
        form.AddField("mobile_misid", misid);
        // is_token 1 asks the server to check the token field below.
        form.AddField("is_token", 1);  // 启用安全机制，对于限制同一IP的最大注册量可用，禁止单日超大量的刷注册请求
        int type = REGISTRATION_TYPE;

        type = REGISTRATION_TYPE;
        form.AddField("type", type);

        // The server must build the same slash-joined string, so the field order and separators
        // matter. For example, account "abc", nickname "nick", password "pw", misid "D" and type 2
        // give "abc/nick/pw/D/2/" followed by the registration key.
        string token = MD5(string.Format("{0}/{1}/{2}/{3}/{4}/{5}", account, nickname, password, misid, type, REGISTRATION_PUBLIC_KEY));
        form.AddField("token", token);

        WWW www = new WWW(REGISTRATION_URL, form);
        yield return www;

        if (callback != null)
        {
            string errorMessage = string.Empty;
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
            {
                // The registration reply is a bare integer, not JSON. For example, a body of
                // "1002" gives "账号已存在", and a non-numeric body gives "网络异常!".
                int errorCode = -1;
                if (int.TryParse(www.text, out errorCode))
                {
                    // A code equal to NEC_SUCCESS leaves the message empty, which means success;
                    // unknown codes give "网络异常".
                    if (errorCode != (int)ErrorCode.NEC_SUCCESS && !sRegisterErrorInfoMap.TryGetValue(errorCode, out errorMessage))
                    {
                        errorMessage = "网络异常";
                    }
                }
                else
                {
                    errorMessage = "网络异常!";
                }
            }
            else
            {
                errorMessage = "网络异常!";
            }
            callback(errorMessage);
        }
    }

    /// <summary>
    /// 从指定的地址获取TEXT
    /// </summary>
    IEnumerator LoadTextFromUrl(ParseJSONDataCallback callback, object userData, string url)
    {
        // No HTML or empty-body check is made here, so the caller gets whatever the URL returned.
        WWW www = new WWW(url);
        yield return www;
        // A failed request hands nothing on, so its error text is not parsed as data.
        if (string.IsNullOrEmpty(www.error))
        {
            string rawJSONData = www.data.ToString();
            callback(rawJSONData, userData);
        }
    }

    /// <summary>
    /// get game version from server
    /// </summary>
    IEnumerator GetGameVersionJob()
    {
        // Runs off Update's timing: it only stores valid-looking text, which Update picks up on a
        // later frame.
        WWW www = new WWW(GET_GAME_VERSION_URL);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text) && www.text.StartsWith("<!DOCTYPE html") == false)
        {
            mVersionXml = www.text;
        }
    }

    /// <summary>
    /// 获取服务器返回的错误码
    /// </summary>
    int GetStatusCode(JSONObject result)
    {
        // For example "1000" gives 1000; a null result, a missing status, or "abc" gives -1.
        int status = -1;
        if (result != null)
        {
            JSONObject statusObject = result["status"];
            if (statusObject != null)
            {
                if (!int.TryParse(statusObject.str, out status))
                {
                    status = -1;
                }
            }
        }

        return status;
    }

    /// <summary>
    /// 获取Int类型值
    /// </summary>
    int GetInt(JSONObject data, string fieldName, int defaultValue = -1)
    {
        // data must not be null, since it is indexed directly. Callers pass only objects they have
        // already checked.
        int value = defaultValue;
        JSONObject fieldData = data[fieldName];
        if (fieldData != null)
        {
            // TryParse writes 0 on failure, so the default has to be restored; for example "x"
            // would otherwise give 0 instead of -1.
            if (!int.TryParse(fieldData.str, out value))
            {
                value = defaultValue;
            }
        }
        return value;
    }

    /// <summary>
    /// 获取UInt类型值
    /// </summary>
    uint GetUInt(JSONObject data, string fieldName, uint defaultValue = 0)
    {
        uint value = defaultValue;
        JSONObject fieldData = data[fieldName];
        if (fieldData != null)
        {
            // Negative or non-numeric text such as "-5" fails uint parsing and falls back to the
            // default, 0 unless a caller passes another.
            if (!uint.TryParse(fieldData.str, out value))
            {
                value = defaultValue;
            }
        }
        return value;
    }

    /// <summary>
    /// Set only by Initialize and read through Instance.
    /// </summary>
    private static NetService sInstance = null;
}
