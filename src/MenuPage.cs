/*
 * Base class for menu pages. Awake logs an error if PageName is empty or no UIPanel is on the same
 * object. Show and Hide switch the whole object tree on or off. Enter, Exit, message handling and
 * Escape handling are empty hooks for subclasses to override.
 */
using UnityEngine;

public class MenuPage : MonoBehaviour {

    public string PageName;
    UIPanel mPanel;

    void Awake()
    {
        if (string.IsNullOrEmpty(PageName))
        {
            Debug.LogError(string.Format("Invalid page name is found on Object:'{0}'", gameObject.name));
        }
        mPanel = gameObject.GetComponent<UIPanel>();
        if ( mPanel==null)
        {
            Debug.LogError(string.Format("Object '{0}' doesn't contains UIPanel component!", gameObject.name));
        }
    }
    public virtual void Enter()
    {
    }

    public virtual void Exit()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActiveRecursively(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    public virtual void ProcessMessage(NetMessage message)
    {
    }

    public virtual void ProcessEscapeKey()
    {
    }
}
