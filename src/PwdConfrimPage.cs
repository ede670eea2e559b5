using UnityEngine;

public class PwdConfrimPage : MonoBehaviour {

    // Use this for initialization
    void Start()
    {}

    // Update is called once per frame
    void Update()
    {}


    #region OnCallback

    void ConfirmButton_Clicked()
    {
        // Only closes this object. No page switch happens.
        this.gameObject.SetActiveRecursively(false);
    }
    
    #endregion
}
