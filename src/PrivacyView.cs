/*
 * Privacy popup that destroys itself when its confirm button is pressed. The child paths are
 * fixed, so the prefab must keep that hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyView : MonoBehaviour
{
    private CanvasScaler canvasScaler;
    private RectTransform content;
    private Button confirmbtn;
    private void Awake()
    {
        if(Screen.width < Screen.height)
        {
            content = transform.Find("popup/scrollview/viewport/text").GetComponent<RectTransform>();
        }
        confirmbtn = transform.Find("popup/confirmbtn").GetComponent<Button>();
        confirmbtn.onClick.AddListener(() => { Destroy(gameObject); });

    }
}
