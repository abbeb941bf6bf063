/*
 * Generic dialog window with OK and cancel callbacks. InitCommon loads the localized text for the
 * text type, formats up to two parameters into it and stores the handlers. The Init overloads show
 * both buttons, and the InitAsOneButton overloads hide cancel and show a close button instead.
 * Each click runs its stored handler once, clears it and closes the window. DialogText pairs a
 * text type with a string.
 */
using System;
using System.Text;
using UnityEngine;

class Dialog : MainWindowScript
{
	public Transform okButton;
	public GameObject cancelButton;
	public GameObject closeButton;
	public tk2dTextMesh okLabel;
	public tk2dTextMesh cancelLabel;
	
	public GameObject withoutCloseSprite;
	public Vector3 if2buttonsPos;
	
	private Handler okHandler;
	private Handler cancelHandler;
	public tk2dTextMesh textMesh;
	
	public delegate void Handler();
	
	public void InitCommon(Handler _okHandler, Handler _cancelHandler, DialogTextTypes textType, params string[] param) {
		string text = LanguageDispatcher.instance.GetString(textType.ToString());
		// Only one or two parameters are formatted; three or more leave the label text unchanged.
		if(param != null && param.Length > 0) {
			if(param.Length == 1) {
				textMesh.text = string.Format(text, param[0]);
			}
			if(param.Length == 2) {
				textMesh.text = string.Format(text, param[0], param[1]);
			}
		} else {
			textMesh.text = text;
		}
		
		okHandler = _okHandler;
		cancelHandler = _cancelHandler;
		// Both button labels are cleared, and the overloads taking button text types do not set
		// them either.
		okLabel.text = string.Empty;
		cancelLabel.text = string.Empty;
	}
	
	public void Init(Handler _okHandler, Handler _cancelHandler, DialogTextTypes textType, params string[] param) {
		InitCommon(_okHandler, _cancelHandler, textType, param);
		
		// Two-button layout: the OK button moves to the configured position.
		okButton.localPosition = if2buttonsPos;
		cancelButton.SetActive(true);
		closeButton.SetActive(false);
		withoutCloseSprite.SetActive(true);
	}
	
	public void Init(Handler _okHandler, Handler _cancelHandler, DialogButtonTextTypes okText, DialogButtonTextTypes cancelText, DialogTextTypes textType, params string[] param) {
		InitCommon(_okHandler, _cancelHandler, textType, param);
		
		okButton.localPosition = if2buttonsPos;
		cancelButton.SetActive(true);
		closeButton.SetActive(false);
		withoutCloseSprite.SetActive(true);
	}
	
	public void InitAsOneButton(Handler _okHandler, Handler _cancelHandler, DialogTextTypes textType, params string[] param) {
		InitCommon(_okHandler, _cancelHandler, textType, param);
		// Translate works in the button's local axes, so with unrotated, unscaled parents this
		// moves OK to local x = 0.
		okButton.Translate(-okButton.localPosition.x, 0, 0);
		cancelButton.SetActive(false);
		closeButton.SetActive(true);
		withoutCloseSprite.SetActive(false);
	}
	
	public void InitAsOneButton(Handler _okHandler, Handler _cancelHandler, DialogButtonTextTypes okText, DialogTextTypes textType, params string[] param) {
		InitCommon(_okHandler, _cancelHandler, textType, param);
		
		okButton.Translate(-okButton.localPosition.x, 0, 0);
		cancelButton.SetActive(false);
		closeButton.SetActive(true);
		withoutCloseSprite.SetActive(false);
	}
	
	public void OkClick()
	{
		if(okHandler != null)
		{
			okHandler();
		}
		
		// Clearing the handler means a second click before the window closes cannot run the
		// callback again.
		okHandler = null;
		
		windowController.Close();
	}
	
	public void CancelClick()
	{
		if(cancelHandler != null)
		{
			cancelHandler();
		}
		
		cancelHandler = null;
		
		windowController.Close();
	}
}

/// <summary>
/// Serializable so Unity can store a list of type-to-text pairs in inspector data.
/// </summary>
[Serializable]
public class DialogText
{
	public DialogTextTypes type;
	public string text;
	
	public DialogText(DialogTextTypes _type, string _text)
	{
		type = _type;
		text = _text;
	}
}
