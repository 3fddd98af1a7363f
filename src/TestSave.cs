/*
 * Tests Google Cloud state saving: a click either writes a small fixed payload to state slot 0 or
 * loads that slot, as isLoad chooses. Results come back asynchronously as manager events, and each
 * handler shows the returned data in an Android message box. Listeners are added in Awake, before
 * the Play connection starts, and removed in OnDestroy.
 */
using System.IO;
using System.Text;

using UnityEngine;

using LitJson;
using UnionAssets.FLE;


public class TestSave : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Updated and resolved events share one handler; loads and deletions have their own. Conflicts go to a
		// separate handler that resolves them straight away.
		SA_Singleton<GoogleCloudManager>.instance.addEventListener("state_updated", OnStateUpdated);
		SA_Singleton<GoogleCloudManager>.instance.addEventListener("state_loaded", OnStateLoaded);
		SA_Singleton<GoogleCloudManager>.instance.addEventListener("key_deleted", OnStateDeleted);
		SA_Singleton<GoogleCloudManager>.instance.addEventListener("state_resolved", OnStateUpdated);
		SA_Singleton<GoogleCloudManager>.instance.addEventListener("state_conflict", OnStateConflict);
		SA_Singleton<GooglePlayConnection>.instance.connect();
	}

	// The manager outlives the scene, so the listeners go with this object.
	void OnDestroy () {
		SA_Singleton<GoogleCloudManager>.instance.removeEventListener("state_updated", OnStateUpdated);
		SA_Singleton<GoogleCloudManager>.instance.removeEventListener("state_loaded", OnStateLoaded);
		SA_Singleton<GoogleCloudManager>.instance.removeEventListener("key_deleted", OnStateDeleted);
		SA_Singleton<GoogleCloudManager>.instance.removeEventListener("state_resolved", OnStateUpdated);
		SA_Singleton<GoogleCloudManager>.instance.removeEventListener("state_conflict", OnStateConflict);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public bool isLoad = false;
	
	void OnClick()
	{
		if (isLoad)
		{
			LoadState();
		}
		else
		{
			UpdateState();
		}
		
	}

	/// <summary>
	/// Writes the UTF-8 bytes of the string "0" to slot 0. The outcome comes back through the
	/// state_updated event and isn't returned here.
	/// </summary>
	private void UpdateState () {
		string a = "0";
		
		System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
		byte[] dataBytes = enc.GetBytes(a);
		SA_Singleton<GoogleCloudManager>.instance.updateState(0, dataBytes);
	}

	private void LoadState()
	{
		SA_Singleton<GoogleCloudManager>.instance.loadState(0);
	}

	/// <summary>
	/// Resolves a conflict right away by sending the local stateData with the result's
	/// resolvedVersion, so the server conflict data is only shown, never kept.
	/// </summary>
	void OnStateConflict(CEvent e) {
		GoogleCloudResult result = e.data as GoogleCloudResult;
		AndroidMessage.Create("OnStateUpdated", result.message + "\n State ID: " + result.stateKey + "\n State Data: " + result.stateData + "\n State Conflict: " + result.serverConflictData + "\n State resolve: " + result.resolvedVersion);
		SA_Singleton<GoogleCloudManager>.instance.resolveState(result.stateKey, result.stateData, result.resolvedVersion);
	}
	
	/// <summary>
	/// Static, unlike the other handlers, and registered for both the updated and resolved events,
	/// so both show the same message.
	/// </summary>
	static void OnStateUpdated(CEvent e) {
		GoogleCloudResult result = e.data as GoogleCloudResult;
		AndroidMessage.Create("State Updateds", result.message + "\n State ID: " + result.stateKey + "\n State Data: " + result.stateDataString);
	}

	void OnStateLoaded(CEvent e) {
		GoogleCloudResult result = e.data as GoogleCloudResult;
		AndroidMessage.Create("State Loadeds", result.message + "\n State ID: " + result.stateKey + "\n State Data: " + result.stateDataString);
	}

	/// <summary>
	/// Unregisters itself first, so only the first key_deletion event after Awake shows a message.
	/// </summary>
	void OnStateDeleted(CEvent e) {
		SA_Singleton<GoogleCloudManager>.instance.removeEventListener("key_deleted", OnStateDeleted);
		GoogleCloudResult result = e.data as GoogleCloudResult;
		AndroidMessage.Create("KeyDeleted", result.message + "\n for state key: " + result.stateKey.ToString());
	}
}
