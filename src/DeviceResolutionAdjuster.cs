using UnityEngine;

/// <summary>
/// The DeviceResolutionAdjuster class provides a way to auto adjust the position of the layout based on the device ratio
/// </summary>
public class DeviceResolutionAdjuster : MonoBehaviour {

	/// <summary>
	/// The position of the layout in iPad
	/// </summary>
	public float iPad;
	/// <summary>
	/// The position of the layout in iPhone4
	/// </summary>
	public float iPhone4;
	/// <summary>
	/// The position of the layout in iPhone5 and iPhone6
	/// </summary>
	public float iPhone5;
	/// <summary>
	///  The scale of the layout in iPad
	/// </summary>
	public Vector3 iPadReso = new Vector3 (1, 1, 1);
	/// <summary>
	/// The scale of the layout in iPhone4
	/// </summary>
	public Vector3 iPhone4Reso = new Vector3 (1, 1, 1);
	/// <summary>
	/// The scale of the layout in iPhone5 and iPhone6
	/// </summary>
	public Vector3 iPhone5Reso = new Vector3 (1, 1, 1);

	/// <summary>
	/// The offset is added to the scene's placement, so running this again would shift the layout
	/// twice. Scale is replaced, not multiplied.
	/// </summary>
	void Start () {
		//Update the position and scale based on the device's ratio
		if (DeviceTypeController.Instance.deviceType == DeviceResolution.iPad) {
			transform.localPosition += new Vector3 (0, iPad, 0);
			transform.localScale = iPadReso;
		} else if (DeviceTypeController.Instance.deviceType == DeviceResolution.iPhone4) {
			transform.localPosition += new Vector3 (0, iPhone4, 0);
			transform.localScale = iPhone4Reso;
		} else {
			transform.localPosition += new Vector3 (0, iPhone5, 0);
			transform.localScale = iPhone5Reso;
		}
	}

	void Update () {
	}
}
