using UnityEngine;

/// <summary>
/// 测试账号的显示及输入界面。
/// </summary>
public class AccountTestPage : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
    
    }
    
    // Update is called once per frame
    void Update ()
    {
    
    }
    
    /// <summary>
    /// This only hides the page.
    /// </summary>
    void ConfirmButton_Clicked()
    {
        gameObject.SetActiveRecursively(false);
    }
}
