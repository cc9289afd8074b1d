/*
 * Base popup: OnShow activates the object and OnClose deactivates it, while the parameter OnShow
 * and onClickBack do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class SimplePopup : MonoBehaviour
{
    void Start()
    {
        
    }

    public virtual void OnShow()
    {
        this.gameObject.SetActive(true);
    }

    public virtual void OnShow(params object[] parm)
    {

    }

    public virtual void onClickBack()
    { }

    public virtual void OnClose()
    {
        this.gameObject.SetActive(false);
    }
}
