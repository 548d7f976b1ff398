/*
 * A single banner button that shows a house-ad image at a grid slot and opens its link when
 * clicked.
 */
using UnityEngine;

public class MoreGamesPopupButton : MonoBehaviour {
    public static int totalCount = 0;

    public UITexture uiTexture;
    public UIButton button;

    public void Init(HouseAdInfo info, int index) 
    {
        Debug.Log("Banner:" + info.blink);
        Debug.Log("UITexture:" + uiTexture, uiTexture);
                uiTexture.mainTexture = info.bannerimg;
                uiTexture.color = Color.white;
				uiTexture.shader = null;
                // Three columns 300 apart: index 4 gives x = 4 % 3 * 300 = 300 and y = -4 / 3 *
                // 300 = -300.
                transform.localPosition = new Vector3((index + 3) % 3 * 300, -index / 3 * 300, 0);
                EventDelegate.Set(button.onClick, delegate() {
                    Application.OpenURL(info.blink);
                });
    }
}
