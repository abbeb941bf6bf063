/*
 * Implements a tap-to-focus text field on a tk2d text mesh. Each left click is raycast against the
 * field's own collider. The field takes focus (green) and opens the touch keyboard only if no
 * other collider lies in front of it; any other click drops focus (white). The keyboard coroutine
 * copies the typed text back only when the keyboard finishes as done. Init focuses the field and
 * starts a loop that deletes characters while Backspace is held.
 */
using System.Collections;

using UnityEngine;

[AddComponentMenu("IWUI/UITextEdit")]
public class UITextEdit : MonoBehaviour 
{
	private const float LETTER_WIDTH = 0.04f;
	
	public tk2dTextMesh		inputText;

	public bool isFocused;
	public Camera viewCamera;
	
	public TouchScreenKeyboard keyboard;
	
	public void Init()
	{
		isFocused = true;
		
		if (inputText.text.Length == 0)
		{
			inputText.Commit();
		}
		
		StartCoroutine(TextAnalize());
	}
	
	void Update()
	{
		// Without a collider, clicks are never handled.
		if (collider == null) 
		{
			return;
		}
				
		if(Input.GetMouseButtonDown(0))
		{
			Ray r = viewCamera.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hitInfo;
			if( collider.Raycast(r, out hitInfo, 1e8f))
			{
				// Stopping 0.01 short of the field's own hit point means this only finds colliders
				// in front of the field.
				if (!Physics.Raycast(r, hitInfo.distance - 0.01f))
				{
					inputText.color = Color.green;
					inputText.Commit();
					isFocused = true;

					StartCoroutine(ShowInputKeyboard(inputText));
				}
				else
				{
					if (isFocused)
					{
						inputText.color = Color.white;
						inputText.Commit();
						isFocused = false;
					}
				}
			}
			else
			{
				if (isFocused)
				{
					inputText.color = Color.white;
					inputText.Commit();
					isFocused = false;
				}
			}
		}
	}
	
	private IEnumerator ShowInputKeyboard(tk2dTextMesh outputText)
	{
		string inputNickName = GetText();
		// The keyboard opens with the current text, with autocorrection and multiline off.
		keyboard = TouchScreenKeyboard.Open(inputNickName, TouchScreenKeyboardType.Default, false, false);
		
		while (keyboard != null && keyboard.active)
		{
			if (keyboard != null)
			{
				inputNickName = keyboard.text;
			}
			
			yield return null;
		}
		// If the keyboard closes without being done, the field keeps its old text.
		if (keyboard != null && keyboard.done)
		{
			outputText.text = inputNickName;
			outputText.Commit();
		}
		
		yield return null;
	}
	
	void UpdatePointer()
	{
		
	}
	
	private IEnumerator TextAnalize()
	{
		while (true)
		{
			string s = keyboard != null ? keyboard.text : null;
			if(s != null && s != string.Empty)
			{
				Debug.Log(s);
			}
			
			// Holding Backspace while focused removes one character per 0.1 s, so about 5 in half
			// a second. Empty text is left alone.
			if (isFocused && Input.GetKey(KeyCode.Backspace))
			{
				if (inputText.text.Length > 0)
				{
					inputText.text = inputText.text.Remove(inputText.text.Length - 1);
					inputText.Commit();
						
					yield return new WaitForSeconds(0.1f);
				}
			}
			
			yield return 0;
		}
	}
	
	public string GetText()
	{
		return inputText.text;
	}
}
