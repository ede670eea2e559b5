/*
 * Shows an announcement's text in a scrollable label, cut to at most 5000 characters, and resizes
 * the label's box collider to the text height so that dragging covers the whole text.
 */
using UnityEngine;

public class AnnouncementDetailsPanel : MonoBehaviour {
    public UIDraggablePanel DetailsScrollView;
    public UILabel DetailsLabel;

    public AnnouncementDetailsPanel() {
    }

    public void Show(string content) {
        if (content.Length > 5000) {
            content = content.Substring(0, 5000);
        }
        gameObject.SetActiveRecursively(true);
        DetailsLabel.text = content;
        BoxCollider collider = DetailsLabel.collider as BoxCollider;
        Vector3 size = collider.size;
        // Only the collider's height follows the text; its width and depth stay as they were.
        size.y = DetailsLabel.relativeSize.y;
        collider.size = size;
        DetailsScrollView.ResetPosition();
    }

    public void Hide() {
        gameObject.SetActiveRecursively(false);
    }

    private void CloseButton_Clicked() {
        Hide();
    }
}
