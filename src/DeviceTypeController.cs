using UnityEngine;

/// <summary>
/// The DeviceTypeController class provides an instance of the device type that is based on the device's ratio
/// </summary>
public class DeviceTypeController : MonoBehaviour {

	/// <summary>
	/// Instance of Device Type
	/// </summary>
	private static DeviceTypeController instance;
	/// <summary>
	/// Device type of the current device
	/// </summary>
	public DeviceResolution deviceType;

	/// <summary>
	/// Returns the instance of device type
	/// </summary>
	/// <value>The instance.</value>
	public static DeviceTypeController Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Initializes the instance of the Device Type Controller
	/// </summary>
	private void Awake()
	{
		// The ratio is checked even on a duplicate. The first instance stays the shared one.
		CheckDeviceResolution ();
		if( instance != null )
		{
			Debug.LogError( "Multiple instances" );
			return;
		}	
		instance = this;	
	}

	
	/// <summary>
	/// Check the device's resolution by ratio
	/// </summary>
	public void CheckDeviceResolution(){
		// The ratio is height over width. 2048x1536 gives 1.33 (iPad), 960x640 gives 1.5
		// (iPhone4), and 1136x640 gives 1.78 (iPhone5).
		float ratio = (float)Screen.height/Screen.width;
		if (ratio < 1.4F) {
			deviceType = DeviceResolution.iPad;
		} else if (ratio < 1.6F) {
			deviceType = DeviceResolution.iPhone4;
		} else {
			deviceType = DeviceResolution.iPhone5;
		}
	}
}
