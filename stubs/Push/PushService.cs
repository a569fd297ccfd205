// Stand-in for the device's push service (the notification plugin's device side, not rebuilt): once the
// game has started, it hands the object it sits on (NoticeManager's) this device's registration id, as the
// device does, by the message OnRegisterDevice.
using UnityEngine;

public class PushService : MonoBehaviour
{
	public const string RegistrationId = "push-registration-id-0001";
	bool sent;

	void Update()
	{
		if (sent) return;
		sent = true;
		Debug.Log("PushService: registration id " + RegistrationId);
		gameObject.SendMessage("OnRegisterDevice", RegistrationId);
	}
}
