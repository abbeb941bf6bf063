/*
 * Tags a game object with one slot machine item type.
 */
using UnityEngine;

class SlotMachineItem : BaseBehaviour 
{
	public SlotMachineItemTypes type;
}
