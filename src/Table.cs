/*
 * Lays out the active entries of allChildren in a line. Each child's size comes from the half
 * extents of its renderer bounds, or else from its BoundsCalculater. A child with neither is
 * skipped and takes no space in the placement loop. The direction stacks children downward from
 * nullPoint.y, rightward or leftward from nullPoint.x, or centred on x. Awake runs one pass, so
 * Reposition must be called again after children are shown or hidden.
 */
using UnityEngine;
using System.Collections.Generic;

internal class Table : BaseBehaviour
{
	public List<Transform> allChildren = new List<Transform>();

	private List<Transform> activeChildren = new List<Transform>();

	/// <summary>
	/// Start edge of the line. HorizMiddle overwrites it with (-fullLength / 2, 0).
	/// </summary>
	public Vector2 nullPoint;

	/// <summary>
	/// Gap between the facing edges of neighbouring children.
	/// </summary>
	public float distance;

	public Direction direction;
	
	
	
	

	public enum Direction
	{
		Up,
		Left,
		HorizMiddle,
        Right
	}

	
	private void Awake()
	{
		Reposition();
	}

	public void Reposition()
	{
		// Rebuilt on each call, so only children active at that moment are placed.
		activeChildren.Clear();
		
		for (int i = 0; i < allChildren.Count; i++)
		{
			if (allChildren[i].gameObject.activeSelf)
			{
				activeChildren.Add(allChildren[i]);
			}
		}

		switch (direction)
		{
			case Direction.Up:
				RepositionUp();
				break;

			case Direction.Left:
				RepositionLeft();
				break;

			case Direction.HorizMiddle:
				RepositionHorizMiddle();
				break;

            case Direction.Right:
                RepositionRight();
			break;
		}
	}

	/// <summary>
	/// Only empties the list. The children stay where they are, and later Reposition calls no
	/// longer move them.
	/// </summary>
	public void Clear()
	{
		allChildren.Clear();
	}

	private void RepositionUp()
	{
		float nextY = nullPoint.y;

		for (int i = 0; i < activeChildren.Count; i++)
		{
			float height;
			if(activeChildren[i].renderer != null)
            {
				height = activeChildren[i].renderer.bounds.extents.y;
			}
			else
			{
				BoundsCalculater calculater = activeChildren[i].GetComponent<BoundsCalculater>();
				if (calculater != null)
				{
					height = calculater.GetBoundsY();
				}
				else
				{
					continue;
				}
			}

			Vector3 pos = activeChildren[i].localPosition;
			// Example: with nullPoint.y 0, half heights 10 and 20, and distance 5, the centres
			// land at -10 and -45.
			pos.y = nextY - height;
			activeChildren[i].localPosition = pos;
			nextY -= height * 2 + distance;
		}
	}

	private void RepositionLeft()
	{
		float nextX = nullPoint.x;

		for (int i = 0; i < activeChildren.Count; i++)
		{
			float width;
			if (activeChildren[i].renderer != null)
			{
				width = activeChildren[i].renderer.bounds.extents.x;
			}
			else
			{
				BoundsCalculater calculater = activeChildren[i].GetComponent<BoundsCalculater>();
				if (calculater != null)
				{
					width = calculater.GetBoundsX();
				}
				else
				{
					continue;
				}
			}

			Vector3 pos = activeChildren[i].localPosition;
			pos.x = nextX + width;
			activeChildren[i].localPosition = pos;
			nextX += width * 2 + distance;
		}
	}

    private void RepositionRight()
    {
        float nextX = nullPoint.x;

		for (int i = 0; i < activeChildren.Count; i++)
		{
			float width;
			if (activeChildren[i].renderer != null)
			{
				width = activeChildren[i].renderer.bounds.extents.x;
			}
			else
			{
				BoundsCalculater calculater = activeChildren[i].GetComponent<BoundsCalculater>();
				if (calculater != null)
				{
					width = calculater.GetBoundsX();
				}
				else
				{
					continue;
				}
			}

			Vector3 pos = activeChildren[i].localPosition;
			// Mirror of RepositionLeft: each child's right edge starts at nextX, and the line
			// grows toward negative x.
			pos.x = nextX - width;
			activeChildren[i].localPosition = pos;
			nextX -= width * 2 + distance;
		}
    }

	private void RepositionHorizMiddle()
	{
		float fullLength = 0f;
		foreach (Transform child in activeChildren)
		{
			if (child.renderer != null)
			{
				fullLength += child.renderer.bounds.extents.x * 2;
			}
			else
			{
				BoundsCalculater calculater = child.GetComponent<BoundsCalculater>();
				if (calculater != null)
				{
					// GetBoundsX is a half width, as in the placement below.
					fullLength += calculater.GetBoundsX() * 2;
				}
				else
				{
					continue;
				}
			}
				
		}
		// Example: half widths 10 and 20 with distance 5 give a fullLength of 65, a start of
		// -32.5, and centres at -22.5 and 12.5.
		fullLength += (activeChildren.Count - 1)*distance;
		nullPoint = new Vector2(- fullLength / 2, 0);
		float nextX = nullPoint.x;

		for (int i = 0; i < activeChildren.Count; i++)
		{
			float width;
			if (activeChildren[i].renderer != null)
			{
				width = activeChildren[i].renderer.bounds.extents.x;
			}
			else
			{
				BoundsCalculater calculater = activeChildren[i].GetComponent<BoundsCalculater>();
				if (calculater != null)
				{
					width = calculater.GetBoundsX();
				}
				else
				{
					continue;
				}
			}

			
			Vector3 pos = activeChildren[i].localPosition;
			pos.x = nextX + width;
			activeChildren[i].localPosition = pos;
			nextX += width * 2 + distance;
		}
	}
}
