/*
 * Scrolls a column of elements downward every frame and moves any that reach containerBottom back
 * up, so they look like a spinning wheel. Init starts or stops the spin. Update raises the speed
 * toward maxSpeed while IsScrolling is set and lowers it toward minSpeed otherwise. Once scrolling
 * has stopped and the first element is within 3 units of local y 0, every element snaps back to
 * the position it had at Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarWheel : MonoBehaviour {
	public List<Transform> elements;
	public float containerBottom = -230f;
	private float maxSpeed = 15f;
	private float minSpeed = 3f;
	private float deltaSpeed = 1f;

	[HideInInspector]
	public bool IsScrolling;
	
	private float speed = 0;
	private List<Vector3> initialPositions;

	public void Init(bool isScrolling) {
		IsScrolling = isScrolling;
		speed = isScrolling ? maxSpeed : 0;
	}

	void Start () 
	{
		initialPositions = new List<Vector3>();
		foreach (Transform element in elements) {
			initialPositions.Add(element.localPosition);
		}
	}

	void Update () 
	{
		if (IsScrolling) {
			if (speed < maxSpeed) {
				// Speed changes by a fixed step each frame, not each second, so slowing from 15 to
				// 3 takes 12 frames.
				speed = Mathf.Min(speed+deltaSpeed, maxSpeed);
			}
		} else {
			if (speed > minSpeed) {
				speed = Mathf.Max(speed-deltaSpeed, minSpeed);				
			}
		}
		foreach (Transform element in elements) {
			element.Translate(new Vector3(0, -speed, 0));

			if (element.localPosition.y <= containerBottom )
				element.localPosition = new Vector3(element.localPosition.x, initialPositions[elements.Count-1].y, element.localPosition.z);	
		}
		
		float diffDist = elements[0].localPosition.y;
		if (!IsScrolling && diffDist * Mathf.Sign(diffDist) < 3f) {
			for (int i = 0; i < elements.Count; i++ ) {
				elements[i].localPosition = initialPositions[i];
			}
			speed = 0;
		}
	}
}
