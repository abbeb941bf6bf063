/*
 * Dialog for editing a post before it is sent to Facebook or Twitter. Init sets the title, the
 * text and the handler, and resets the send button. OkClick logs an event, passes the edited text
 * to the handler and closes the window; CancelClick only logs and closes. Update turns the camera
 * to follow the device orientation and, for Twitter, shows a remaining-characters counter that
 * disables sending when it goes negative.
 */
using UnityEngine;

class InputDialog : MainWindowScript 
{
	public enum InputType {Facebook, Twitter};
	private InputType inputType;
	private System.Action<string> handler;
	
	public tk2dTextMesh titleLabel;
	public tk2dTextMesh remainingTextMesh;
	public GameObject remainingObject;
	public UITextEdit textField;
	public Transform viewCamera;
	public Collider sendButton;
	public tk2dSprite sendButtonSprite;
	
	private DeviceOrientation orientation;
	
	/// <summary>
	/// Starts at -1 so the first Twitter Update always refreshes the counter; after that it
	/// refreshes only when the text length changes.
	/// </summary>
	private int lastTextLength = -1;
	
	public void Init(InputType _inputType, string defaultMessage, System.Action<string> _handler)
	{
		inputType = _inputType;
		switch (_inputType) {
			case InputType.Facebook:
				titleLabel.text = "FACEBOOK";
				remainingObject.SetActive(false);
				break;
			case InputType.Twitter:
				titleLabel.text = "TWITTER";
				remainingObject.SetActive(true);
				break;
		}
		textField.inputText.text = defaultMessage;
		handler = _handler;
		
		textField.Init();
		sendButton.enabled = true;
		sendButtonSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		remainingTextMesh.color = new Color(1.0f, 0.9f, 0.7f, 1.0f);
	}
	
	public void OkClick()
	{
		switch (inputType) {
			case InputType.Facebook:
				EventsService.Instance.LogEvent("facebook_post_send");
				break;
			case InputType.Twitter:
				EventsService.Instance.LogEvent("twitter_post_send");
				break;			
		}
		if (handler != null)
			handler(textField.inputText.text);
		
		windowController.Close();
	}
	
	public void CancelClick()
	{
		switch (inputType) {
			case InputType.Facebook:
				EventsService.Instance.LogEvent("facebook_post_cancel");
				break;
			case InputType.Twitter:
				EventsService.Instance.LogEvent("twitter_post_cancel");
				break;			
		}
		
		windowController.Close();
	}
		
	void Update(){
		// The field starts at the enum default, Unknown, so the first known orientation moves the
		// camera. Orientations without a case, such as face up, leave the camera where it is.
		if (Input.deviceOrientation != orientation) {
			orientation = Input.deviceOrientation;
			ScreenOrientation screenOrientation = Screen.orientation;
			Quaternion rotation = viewCamera.rotation;
			switch (orientation) {
				case DeviceOrientation.LandscapeLeft:
					rotation.eulerAngles = new Vector3(0, 0, 0);
					viewCamera.rotation = rotation;
					viewCamera.localPosition = new Vector3(0, 35, -10);
					break;
				case DeviceOrientation.LandscapeRight:
					rotation.eulerAngles = new Vector3(0, 0, 0);
					viewCamera.rotation = rotation;
					viewCamera.localPosition = new Vector3(0, 35, -10);
					break;
				case DeviceOrientation.Portrait:
					// In portrait the camera turns a quarter turn, in a direction chosen from the
					// screen's current landscape side, and moves down to y -125.
					if (screenOrientation == ScreenOrientation.LandscapeLeft)
						rotation.eulerAngles = new Vector3(0, 0, -90);
					else
						rotation.eulerAngles = new Vector3(0, 0, 90);					
					viewCamera.rotation = rotation;
					viewCamera.localPosition = new Vector3(0, -125, -10);
					break;
				case DeviceOrientation.PortraitUpsideDown:
					if (screenOrientation == ScreenOrientation.LandscapeRight)
						rotation.eulerAngles = new Vector3(0, 0, -90);
					else
						rotation.eulerAngles = new Vector3(0, 0, 90);					
					viewCamera.rotation = rotation;
					viewCamera.localPosition = new Vector3(0, -125, -10);
					break;
			}
		}
		
		if (inputType == InputType.Twitter && lastTextLength != textField.inputText.text.Length) {
			// Example: 100 typed characters and a 20-character postfix leave 17. 120 characters
			// leave -3, which greys out and disables the send button.
			int remaining = 137 - textField.inputText.text.Length - IWTwitterApiManager.Instance.defaultPostfix.Length;
			remainingTextMesh.text = remaining.ToString();
			if (remaining >= 0) {
				sendButton.enabled = true;
				sendButtonSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				remainingTextMesh.color = new Color(1.0f, 0.9f, 0.7f, 1.0f);
			}
			else {
				sendButton.enabled = false;
				sendButtonSprite.color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
				remainingTextMesh.color = new Color(0.5f, 0.0f, 0.0f, 1.0f);
			}
			
			lastTextLength = textField.inputText.text.Length;
		}
	}
}
