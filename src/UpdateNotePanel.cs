/*
 * Shows update notes in a scrollable panel with OK and Cancel buttons; OK opens the new version's
 * download link, and Cancel closes the panel only when Show last set a non-forced update.
 */
using UnityEngine;

public class UpdateNotePanel : MonoBehaviour
{
    public UIDraggablePanel ScrollView;
    public UILabel ContentLabel;
    public GameObject OKButton;
    public GameObject CancelButton;

    private bool mForceUpdate = true;

    public void Show(string content, bool forceUpdate)
    {
        // Text longer than 5000 characters keeps only its first 5000.
        if (content.Length > 5000)
            content = content.Substring(0, 5000);

        gameObject.SetActiveRecursively(true);
        ContentLabel.text = content;

        // Fits the collider's height to the label's rendered height so dragging covers all the
        // text, then resets the scroll.
        BoxCollider cld = ContentLabel.collider as BoxCollider;
        Vector3 size = cld.size;
        size.y = ContentLabel.relativeSize.y;
        cld.size = size;
        ScrollView.ResetPosition();

        mForceUpdate = forceUpdate;
        // A forced update hides Cancel and moves OK to x = 0.
        if (mForceUpdate)
        {
            CancelButton.SetActiveRecursively(false);
            Vector3 position = OKButton.transform.localPosition;
            position.x = 0;
            OKButton.transform.localPosition = position;
        }
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    void OKButton_Clicked()
    {
        //触发下载新版本的请求
        if (NetService.Instance.NewVersion != null &&
            !string.IsNullOrEmpty(NetService.Instance.NewVersion.DownloadUrl))
        {
            Application.OpenURL(NetService.Instance.NewVersion.DownloadUrl);
        }
    }
    void CancelButton_Clicked()
    {
        // mForceUpdate starts true, so Cancel does nothing until Show passes false.
        if (!mForceUpdate)
            Hide();
    }
}
