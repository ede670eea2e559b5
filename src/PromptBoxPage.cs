using UnityEngine;

public class PromptBoxPage : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    #region OnCallback

    void ConfirmButton_Clicked()
    {
        // Returns to the login page through the menu manager.
        MenuManager.Instance.SwitchPage("LoginPage");
    }
    
    #endregion
}
