/*
 * Shows the progress of loading the "Game" scene additively, after asking NetService for recharge
 * info and the game version; when loading is done, the loading object is destroyed.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {
	public UISlider ProgressBar;
	public GameObject LoadingObject;
	private AsyncOperation mLoadingOperation;

	private void Start() {

		if (NetService.Instance == null) {
			NetService.Initialize();
		}
		if (NetService.Instance != null) {
			NetService.Instance.RequestRechargeInfo(ParseJSONDataCallback, 0);
		}
		NetService.Instance.GetGameVersionFromServer();
		mLoadingOperation = Application.LoadLevelAdditiveAsync("Game");
	}

	private void Update() {
		if (mLoadingOperation != null) {
			ProgressBar.sliderValue = mLoadingOperation.progress;

			if (mLoadingOperation.isDone) {
				DestroyObject(LoadingObject);
				NetService.Instance.IgnoreNewVersion();
			}
		}
	}

	private void ParseJSONDataCallback(string rawData, object userData) {
		JSONObject result = new JSONObject(rawData);
		// Any positive is_open value turns UsingThirdParty on, and pay_info is URL-unescaped
		// before it is stored.
		GlobalData.Instance.UsingThirdParty = result["is_open"].n > 0;
		GlobalData.Instance.CustomerServiceHotline = WWW.UnEscapeURL(result["pay_info"].str);
	}
}
