/*
 * Opens the second store screen from any state except NONE, TITLE and CB, closing the
 * insufficient-funds popup first if that is the current state. It re-enables its collider after
 * 0.7 s and at that point re-shows the sale icon when an arcade sale is active.
 */
using UnityEngine;

public class GoToStore2 : MonoBehaviour
{
    void Start()
    {

    }

    void OnClick()
    {
        if (GameObjectHelper.Instance.gameState != GameState.NONE
            && GameObjectHelper.Instance.gameState != GameState.TITLE
            && GameObjectHelper.Instance.gameState != GameState.CB
          )
        {
            if (!GameObjectHelper.Instance.sound.mute) { GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound); }
            if (GameObjectHelper.Instance.gameState == GameState.INSUFPOP) { GameObjectHelper.Instance.ShowInsufficientPop(false); }
            // The sale icon tween is rewound as the store opens; coll may show the icon again
            // afterwards.
            GameObjectHelper.Instance.SaleIcon2.ResetToBeginning();
            collider.enabled = false;
            GameObjectHelper.Instance.UpdateItemText();
            GameObjectHelper.Instance.ShowStore2(true);
            Invoke("coll", .7f);
        }
    }

    /// <summary>
    /// Besides unlocking the button, it shows the sale icon only if isArcadeSale equals 1 and
    /// arcadeSaleLimit is still later than the local clock (DateTime.Now).
    /// </summary>
    void coll()
    {
        collider.enabled = true;
        if (GameData.Instance.isArcadeSale == 1 && GameData.Instance.arcadeSaleLimit > System.DateTime.Now)
        {
            GameObjectHelper.Instance.ShowSaleIcon2(true);
        }
    }
}
