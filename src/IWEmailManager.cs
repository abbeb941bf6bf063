/*
 * Opens the device's mail client with a prefilled mailto link and passes send results to
 * OnEmailEvent subscribers, through one lazily created singleton object that survives scene loads.
 */
using UnityEngine;

public class IWEmailManager : MonoBehaviour {
	
	static IWEmailManager instance;
    public delegate void EmailEventDelegate(EmailEvents emailEvents);
    public enum EmailEvents {
        EMAIL_SENT,
        EMAIL_ERROR
    }
    
    public event EmailEventDelegate OnEmailEvent;
	
	public static IWEmailManager Instance {
		get {
			// With no live instance, the first access builds a new GameObject; AddComponent runs
			// Awake on it, which keeps the object across scene loads.
			if (instance == null) {
				GameObject new_obj = new GameObject("IWEmailManager"); 
				instance = new_obj.AddComponent<IWEmailManager>();
			}
			return instance;
		}
		private set {
			
		}
	}
	
	void Awake() {
		DontDestroyOnLoad(this); 
		gameObject.name = "IWEmailManager";
	}
	
	public void Init() {
		
	}
	
	public static void ShowSendMailDialog(string mailAddress, string mailSubject, string mailBody) {
		
		Debug.Log("show email dialog");
		// Subject and body are escaped, so spaces, '&', '?' and line breaks reach the mail as written.
		string strEmaiLink = "mailto:"+mailAddress+"?subject="+System.Uri.EscapeDataString(mailSubject)+"&body="+System.Uri.EscapeDataString(mailBody)+"&attachment="+SaveLoader.GetFilePath(); 
		Debug.Log(strEmaiLink);
		
		Application.OpenURL(strEmaiLink);
	}
	
    void OnEmailSentEvent() {
		Debug.Log("email sent");
        // The null check skips raising when nobody has subscribed.
        if (OnEmailEvent != null) {
            OnEmailEvent(EmailEvents.EMAIL_SENT);
        }
    }
    
    void OnEmailSentError() {
        Debug.Log("email error");
        if (OnEmailEvent != null) {
            OnEmailEvent(EmailEvents.EMAIL_ERROR);
        }
    }
}
