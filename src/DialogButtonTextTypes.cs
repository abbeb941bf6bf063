/// <summary>
/// Button captions of a Dialog.
/// </summary>
public enum DialogButtonTextTypes
{
	Ok,
	Yes,
	No
}
