/*
 * Masks the field's label as a password only while the field contains text.
 */
using UnityEngine;

public class PasswordInput : MonoBehaviour {

    UIInput mInput;

    void Awake()
    {
        mInput = gameObject.GetComponent<UIInput>();
    }

    void OnInputChanged()
    {
        mInput.label.password = !string.IsNullOrEmpty(mInput.text);
    }
}
