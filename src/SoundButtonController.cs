/*
 * Toggles sound on each click and then plays the click sound through the shared audio source.
 */
using UnityEngine;

public class SoundButtonController : MonoBehaviour 
{	
	void OnClick() 
	{
        GameObjectHelper.Instance.ToggleSound();
		GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
	}
}
