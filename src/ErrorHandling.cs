using UnityEngine;

/// <summary>
/// The ErrorHandling class provides a way to show error, mostly is used in payment validation
/// </summary>
public class ErrorHandling : MonoBehaviour {

	/// <summary>
	/// The label that will be shown when the function is called
	/// </summary>
	public UILabel error;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Shows the error.
	/// </summary>
	/// <param name="message">A string for showing what is the error</param>
	public void ShowError(string message){
		error.text = message;
		// The panel is shown by raising its alpha to 1. Nothing here lowers it again.
		GetComponent<UIPanel>().alpha = 1;
	}
}
