/*
 * Maps positions onto a square cell grid sized by the mission and centred on this object, so its
 * left and bottom edges lie half the world size from that centre. Positions snap to cell centres,
 * and the index helpers convert between coordinates and cell numbers.
 */
using UnityEngine;
using System.Collections.Generic;

class Grid : BaseBehaviour
{
	float worldWidth, worldHeight;
	public int cellSize = 5; 
	public Color c1 = Color.red;
	private bool _showGrid = true;
	
	List<Vector2> p1 = new List<Vector2>();
	
	public void Init(MissionDescriptor md)
	{
		worldWidth = md.sizeX;
		worldHeight = md.sizeY;
	}

	public Vector3 GetNearestPoint(LevelBackObject descr)
	{
		// Example: a centre x of 50, a width of 100 and a cellSize of 5 put the left edge at 0, so
		// x 12 falls in cell 2 and snaps to 12.5.
		float nearX = (Mathf.Floor((descr.pos.x - (cachedTransform.position.x - worldWidth / 2)) / cellSize) + 0.5f) * cellSize + (cachedTransform.position.x - worldWidth / 2);
		float nearY = (Mathf.Floor((descr.pos.y - (cachedTransform.position.y - worldHeight / 2)) / cellSize) + 0.5f) * cellSize + (cachedTransform.position.y - worldHeight / 2);
		return new Vector3(nearX, nearY, descr.pos.z);
	}
	
	public Vector3 GetNearestPoint(Vector3 v)
	{
		float nearX = (Mathf.Floor((v.x - (cachedTransform.position.x - worldWidth / 2)) / cellSize) + 0.5f) * cellSize + (cachedTransform.position.x - worldWidth / 2);
		float nearY = (Mathf.Floor((v.y - (cachedTransform.position.y - worldHeight / 2)) / cellSize) + 0.5f) * cellSize + (cachedTransform.position.y - worldHeight / 2);
		return new Vector3(nearX, nearY, v.z);
	}
	
	public int GetIndexX(float x)
	{
		// Subtracting 0.5 undoes the half-cell offset that GetPointX adds. A value on a cell
		// border rounds to the even index, so x 15 gives index 2.
		return Mathf.RoundToInt((x - (cachedTransform.position.x - worldWidth / 2)) / cellSize - 0.5f);
	}
	
	public int GetIndexY(float y)
	{
		return Mathf.RoundToInt((y - (cachedTransform.position.y - 2000 - worldHeight / 2)) / cellSize - 0.5f);
	}
	
	public float GetPointX(int index)
	{
		return (index + 0.5f) * cellSize + (cachedTransform.position.x - worldWidth / 2);
	}
	
	public float GetPointY(int index)
	{
		return (index + 0.5f) * cellSize + (cachedTransform.position.y - worldHeight / 2);
	}
}
