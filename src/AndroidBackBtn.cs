/*
 * Turns the Escape key (Android's back button) into a click on this object's SimpleButton while
 * the button is interactable and AppRate is not active.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidBackBtn : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (this.gameObject.activeInHierarchy && Input.GetKeyUp(KeyCode.Escape))
        {
            SimpleButton btn = this.GetComponent<SimpleButton>();
            if (btn != null && btn.interactable && !AppRate.AppRateActive)
            {
                btn.onClick.Invoke();
            }
        }
    }
}
