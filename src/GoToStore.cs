/*
 * Opens the store from any state except NONE, POWERUP, CB, ARCADETUTORIAL, TITLE or SOCIAL. It
 * turns its collider off and turns it back on one second later, so a quick double tap opens the
 * store only once.
 */
using UnityEngine;

public class GoToStore : MonoBehaviour
{
    void Start()
    {

    }

    void OnClick()
    {
        if (GameObjectHelper.Instance.gameState != GameState.NONE && GameObjectHelper.Instance.gameState != GameState.POWERUP
            && GameObjectHelper.Instance.gameState != GameState.CB
            && GameObjectHelper.Instance.gameState != GameState.ARCADETUTORIAL &&
            GameObjectHelper.Instance.gameState != GameState.TITLE &&
            GameObjectHelper.Instance.gameState != GameState.SOCIAL)
        {
            if (!GameObjectHelper.Instance.sound.mute) { GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound); }
            collider.enabled = false;
            // Item texts are refreshed before ShowStore, so the store opens with the current
            // values.
            GameObjectHelper.Instance.UpdateItemText();
            GameObjectHelper.Instance.ShowStore(true);
            Invoke("coll", 1f);
        }
    }

    /// <summary>
    /// Called by Invoke one second after the store opens.
    /// </summary>
    void coll()
    {
        collider.enabled = true;
    }
}
