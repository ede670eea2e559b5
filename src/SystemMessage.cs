/*
 * Hides its own GameObject and children when the close button is clicked.
 */
using UnityEngine;

public class SystemMessage : MonoBehaviour
{
    private void CloseButton_Clicked()
    {
        gameObject.SetActiveRecursively(false);
    }
}
