/*
 * A world tile on the map: once Init hooks its mouse receiver, a click asks the assigned Map to
 * open the assigned WorldDefinition, and both of these are set from code.
 */
using System;
using UnityEngine;

internal class WorldCard : BaseBehaviour
{
    [HideInInspector]
    public WorldDefinition worldDefinition;

    public tk2dSprite sprite;
    public GameObject comingSoon;

    public tk2dTextMesh worldName;
    public tk2dTextMesh starsStat;

    public tk2dButton button;

	public MouseEventReceiver mouseEventReceiver;
    [HideInInspector]
    public Map map;

	/// <summary>
	/// Each call adds another handler, so one click would then open the world once per call.
	/// </summary>
	public void Init()
	{
		mouseEventReceiver.onClick += ClickHandler;
	}
    public void OnWorldSelect()
    {
        map.ToWorld(worldDefinition);
    }

	private void ClickHandler(Vector3 pos)
	{
		OnWorldSelect();
	}
}
