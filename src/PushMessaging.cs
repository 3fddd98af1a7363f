/*
 * Registers the device with Google Cloud Messaging when the object wakes. A native popup shows a
 * failed registration, the received registration id or the last loaded message. The three
 * listeners are added before RgisterDevice so that its outcome reaches them.
 */
using UnityEngine;

public class PushMessaging : MonoBehaviour {

	void Awake() {
		SA_Singleton<GoogleCloudMessageService>.instance.addEventListener ("cloud_message_service_registration_failed", OnRegFailed);  
		SA_Singleton<GoogleCloudMessageService>.instance.addEventListener ("cloud_message_service_registration_recived", OnRegstred);  
		SA_Singleton<GoogleCloudMessageService>.instance.addEventListener ("cloud_message_loaded", OnMessageLoaded);
		
		SA_Singleton<GoogleCloudMessageService>.instance.RgisterDevice();
	}

	// The service outlives the scene, so the listeners go with this object.
	void OnDestroy() {
		SA_Singleton<GoogleCloudMessageService>.instance.removeEventListener ("cloud_message_service_registration_failed", OnRegFailed);
		SA_Singleton<GoogleCloudMessageService>.instance.removeEventListener ("cloud_message_service_registration_recived", OnRegstred);
		SA_Singleton<GoogleCloudMessageService>.instance.removeEventListener ("cloud_message_loaded", OnMessageLoaded);
	}
	
	
	//--------------------------------------
	// EVENTS
	//--------------------------------------
	
	private void OnRegFailed() {
		AN_PoupsProxy.showMessage("Reg Failed", "GCM Registration failed :(");
	}
	
	private void OnRegstred() {
		AN_PoupsProxy.showMessage("Regstred", "GCM REG ID: " + SA_Singleton<GoogleCloudMessageService>.instance.registrationId);
	}
	
	private void OnMessageLoaded() {
		// Shows only the latest message that the service holds when the event fires.
		AN_PoupsProxy.showMessage("Message Loaded", "Last GCM Message: " + SA_Singleton<GoogleCloudMessageService>.instance.lastMessage);
	}
}
