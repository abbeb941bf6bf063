/*
 * Enables the object only when the workflow parameters turn cheats on, checked once at Awake.
 */
using UnityEngine;

class CheatBlock : BaseBehaviour {
	void Awake() {
		gameObject.SetActive(GameService.instance.mainWorkflow.parameters.withCheats);
	}
}
