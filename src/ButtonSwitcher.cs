/*
 * Keeps exactly one of two buttons visible: the confirm button when confirm is true, the plain
 * button otherwise.
 */
using UnityEngine;

public class ButtonSwitcher : MonoBehaviour {
    public GameObject button;
    public GameObject confirmButton;
    public void Switch(bool confirm) {
        button.SetActive(!confirm);
        confirmButton.SetActive(confirm);
    }
}
