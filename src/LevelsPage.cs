/*
 * Lays out level cards in rows of rowLength, centred horizontally and stacked downward from
 * startY. AddLevelElement returns false once rowLength times columnLength cards are placed.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Linq;

class LevelsPage : BaseBehaviour 
{
	public float horizDistance;
	public float verticDistance;
	public int rowLength;
	public int columnLength;
	public float startY;
	
	List<Transform> _elements;
	List<Transform> elements 
	{
		get {
			if (_elements == null)
				_elements = new List<Transform>();
			return _elements;
		}
	}
	
	public bool AddLevelElement(Transform element)
	{
		if (elements.Count < rowLength * columnLength) {
			element.parent = cachedTransform;
			// Example: with rowLength 3 and horizDistance 100, the fifth card (index 4) sits in
			// column 1 of row 1, at x 0.
			element.localPosition = new Vector3((elements.Count % rowLength) * horizDistance - (rowLength - 1) * horizDistance / 2, -(elements.Count / rowLength) * verticDistance - startY, 0f);
			elements.Add(element);
			return true;
		}
		return false;
	}
}
