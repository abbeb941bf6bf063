/*
 * Turns a game object on or off when the game mode changes. The object starts hidden at Start, is
 * shown for modes in enableModes and hidden for modes in disableModes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

class BlinkLabel : BaseBehaviour {
	public List<GameModes> enableModes;
	public List<GameModes> disableModes;
	public Animation thisAnimation;
	public GameObject thisGO;
	public tk2dTextMesh label;
	public float alpha;
	
	private float prevAlpha;
	private float pausedTime;
	
	void Start() {
		EventDispatcher.instance.Subscribe(EventTypes.GameModeChanged, GameModeChangedHandler);
		thisGO.SetActive(false);
	}
	
	/// <summary>
	/// A mode found in neither list leaves the object's current state unchanged. If a mode is in
	/// both lists, the enable list wins.
	/// </summary>
	private void GameModeChangedHandler() {
		if(enableModes.Contains(GameService.instance.mode)) {
			thisGO.SetActive(true);
		} else if(disableModes.Contains(GameService.instance.mode)) {
			thisGO.SetActive(false);
		}
	}
}
