/*
 * A horizontal paged scroller whose elements sit under this transform at fixed spacing. Drag
 * events from the main receiver, and from any receivers passed to AddElement, move the panel along
 * x, clamped to one spacing past either end. On release a coroutine slides the panel so the chosen
 * element sits at its origin. A row of map point indicators, one per element, is kept in step so
 * that only the current page's point is switched on. The handlers share the holding flag, the drag
 * anchors and lastIndex, and they do nothing useful until AddElement has added at least one
 * element.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


internal class ScrollPanel : BaseBehaviour
{
    public MouseEventReceiver mouseEventReceiver;
    /// <summary>
    /// AddElement handles only Horizontal. With any other value the element keeps its own local
    /// position, and neither the collider nor the map points change.
    /// </summary>
    public ScrollDirection direction;
    
    /// <summary>
    /// Spacing between consecutive elements on x. It is also the overscroll allowed past either end
    /// while dragging, and the scale of the highlight threshold in UpdatePoints().
    /// </summary>
    public float distance;
    public float slowlyDistance;
    /// <summary>
    /// Seconds the snap would take at its starting speed, because MoveTo sets speed = distance to
    /// travel / timeToPoint.
    /// </summary>
    public float timeToPoint;
    
    private List<Transform> _elements;
    public List<Transform> elements 
    {
        get
        {
            if(_elements == null)
            {
                _elements = new List<Transform>();
            }
            return _elements;
        }
    }

    private List<MouseEventReceiver> _additReceivers;
    public List<MouseEventReceiver> additReceivers
    {
        get
        {
            if(_additReceivers == null)
            {
                _additReceivers = new List<MouseEventReceiver>();
            }
            return _additReceivers;
        }
    }

    public Camera camera;

    
    private List<Transform> _points;
    public List<Transform> points
    {
        get
        {
            if(_points == null)
            {
                _points = new List<Transform>();
            }
            return _points;
        }
    }


    private List<MapPoint> _mapPoints;
    public List<MapPoint> mapPoints
    {
        get
        {
            if(_mapPoints == null)
            {
                _mapPoints = new List<MapPoint>();
            }
            return _mapPoints;
        }
    }

    public string pointPrefabName;
    public Transform pointsParent;
    /// <summary>
    /// Spacing between map point indicators, which are centred on pointsParent.
    /// </summary>
    public float pointDistance;

    /// <summary>
    /// Used two ways. In MouseUpHandler the previously highlighted page's distance is divided by
    /// it, so with a value of 0.5, a current page 40 away scores 80 and loses to a neighbour 60
    /// away. In UpdatePoints() the nearest element must lie within distance * percentToMove of the
    /// origin before the highlight changes.
    /// </summary>
    public float percentToMove;

    /// <summary>
    /// Index of the highlighted map point. It starts at -1 so that the first UpdatePoints(index)
    /// call always applies.
    /// </summary>
    private int lastIndex = -1;


    /// <summary>
    /// Box collider height. When Awake finds it 0, it becomes the full view height of the UI
    /// camera.
    /// </summary>
    private float height;
    public float colliderHeight
    {
        get{return height;}
        set{height = value;}
    }



    private Vector3 startPoint;
    private Vector3 previousPoint;

    /// <summary>
    /// True only between HoldingBegin and Up, so drag events outside a press are ignored.
    /// </summary>
    private bool holding;

    private bool moving;

    /// <summary>
    /// Subscribes to the main receiver, which must be assigned. The camera field is always replaced
    /// with the shared UI camera.
    /// </summary>
    void Awake()
    {
        mouseEventReceiver.onHoldingBegin += HoldingBeginHandler;
        mouseEventReceiver.onHolding += HoldingHandler;
        mouseEventReceiver.onUp += MouseUpHandler;
        camera = CamerasManager.instance.uiCamera;

        if(height == 0f)
        {
            // Example: an orthographic size of 384 gives a height of 768.
            height = camera.orthographicSize * 2f;
        }
    }

    /// <summary>
    /// Reparents the element and places it at index * distance. It then grows the collider, adds a
    /// map point and re-centres the row. Any receivers given forward their drag events to this
    /// panel as well.
    /// </summary>
    public void AddElement(Transform element, List<MouseEventReceiver> receivers = null)
    {
        element.parent = cachedTransform;
        Vector3 pos = element.localPosition;

        switch(direction)
        {
            case ScrollDirection.Horizontal:
                // Example: with distance 100 and three elements already added, the new one goes to
                // x = 300. The collider becomes 700 wide and centred at 150, so it spans -200 to
                // 500, with 200 of margin beyond each end element.
                pos = new Vector3(elements.Count * distance, 0f, 0f);
                (collider as BoxCollider).size = new Vector3((elements.Count + 4) * distance, height, 0.5f);
                (collider as BoxCollider).center = new Vector3(pos.x / 2f, 0f, 0f);

                if(pointsParent != null)
                {
                         
                    // The prefab is loaded by name each time. Its MapPoint component is stored so
                    // that mapPoints stays index-aligned with points and elements.
                    GameObject point = Instantiate(Resources.Load(pointPrefabName)) as GameObject;
                    point.transform.parent = pointsParent;
                    points.Add(point.transform);
                    mapPoints.Add(point.GetComponent<MapPoint>());

                    
                    

                    // Every point is re-placed so the row stays centred. Example: three points
                    // with pointDistance 20 land at -20, 0 and 20.
                    for(int i = 0; i < points.Count; i++)
                    {
                        Vector3 curPos = points[i].localPosition;
                        curPos = new Vector3(-(points.Count - 1) * pointDistance / 2f + pointDistance * i, 0f, 0f);

                        
                        points[i].localPosition = curPos;
                    }
                }
                
                

                break;

        }
        element.localPosition = pos;

        elements.Add(element);

        if(receivers != null)
        {

            // Every list's receivers are kept, so Clear unsubscribes them all.
            if (additReceivers != null)
            {
                additReceivers.AddRange(receivers);

            }
            foreach (MouseEventReceiver rec in receivers)
            {
                rec.onHoldingBegin += HoldingBeginHandler;
                rec.onHolding += HoldingHandler;
                rec.onUp += MouseUpHandler;
            }
           
        }
    }

    /// <summary>
    /// Empties all lists and destroys the points and every child of this transform, including the
    /// added elements. It unsubscribes only the extra receivers; the main receiver stays wired. The
    /// panel position and lastIndex are not reset.
    /// </summary>
    public void Clear()
    {
        elements.Clear();
        foreach(Transform t in points)
        {
            Destroy(t.gameObject);
        }
        points.Clear();
        for(int i = 0; i < cachedTransform.childCount; i++)
        {
            Destroy(cachedTransform.GetChild(i).gameObject);
        }
        mapPoints.Clear();
        foreach(MouseEventReceiver rec in additReceivers)
        {
            rec.onHoldingBegin -= HoldingBeginHandler;
            rec.onHolding -= HoldingHandler;
            rec.onUp -= MouseUpHandler;
        }
        additReceivers.Clear();
    }

    /// <summary>
    /// Sets both drag anchors to the press point. It stops any snap coroutine so the drag and the
    /// snap do not move the panel at the same time.
    /// </summary>
    private void HoldingBeginHandler(Vector3 pos)
    {
        startPoint = pos;
        previousPoint = pos;

        moving = false;
        holding = true;

        StopAllCoroutines();
    }

    private void HoldingHandler(Vector3 pos)
    {
        
        
        if(elements.Count > 0 && holding)
        {
            // Only the x change since the previous event moves the panel; y is ignored.
            if (pos.x != previousPoint.x )
            {
                Vector3 nextPos = cachedTransform.localPosition;
                // The panel x is kept between -(last element x) - distance and (first element x) +
                // distance. Example: with elements from 0 to 300 and distance 100, the panel can
                // move from -400 to 100.
                if (cachedTransform.localPosition.x + pos.x - previousPoint.x < -elements[elements.Count - 1].localPosition.x - distance)
                {
                    nextPos.x = -elements[elements.Count - 1].localPosition.x - distance;
                }
                else
                    if (cachedTransform.localPosition.x + pos.x - previousPoint.x > elements[0].localPosition.x + distance)
                    {
                        nextPos.x = elements[0].localPosition.x + distance;
                    }
                    else
                    {
                        nextPos.x += pos.x - previousPoint.x;
                    }
                cachedTransform.localPosition = nextPos;
                previousPoint = pos;
            }
        }

        if (elements.Count > 0)
            UpdatePoints();
    }

    /// <summary>
    /// With no elements there is no page to snap to, and nothing is done.
    /// </summary>
    private void MouseUpHandler(Vector3 pos)
    {
        holding = false;
        if (elements.Count == 0)
            return;


        float fDist = float.MaxValue;
        Transform element = null;
        int index = 0;

        // -panel x is the content coordinate now at the panel origin. Past the last element the
        // snap goes to the last one, and past the first it goes to the first. The first-element
        // check comes second, so it wins if both hold.
        if (elements[elements.Count - 1].localPosition.x < -cachedTransform.localPosition.x)
        {
            element = elements[elements.Count - 1];
            index = elements.Count - 1;
        }

        if(elements[0].localPosition.x > -cachedTransform.localPosition.x)
        {

            element = elements[0];
            index = 0;
        }

        // Inside the range, the element nearest the origin wins, after the lastIndex bias from
        // percentToMove is applied.
        if(element == null)
        {
            for(int i = 0; i < elements.Count; i++)
            {
                
                Transform el = elements[i];
                float dist = Mathf.Abs(el.localPosition.x + cachedTransform.localPosition.x);

                if (i == lastIndex)
                {
                    dist = dist / percentToMove;
                }

                if (dist < fDist)
                {
                    element = el;
                    index = i;
                    fDist = dist;
                }
                
            }
        }

        

        if (element != null)
        {
            // Moving the panel to -element x puts that element at the origin.
            StartCoroutine(MoveTo(-element.localPosition.x));
            
            // The highlight switches at once, before the slide finishes.
            UpdatePoints(index, false);
        }
    }

    /// <summary>
    /// Moves at a speed that would cover the gap in timeToPoint seconds. It halves the speed as the
    /// panel enters a shrinking slow zone near the target. It stops exactly on end when the next
    /// step would overshoot, or stops wherever it is once the speed falls below 1 unit per second.
    /// </summary>
    private IEnumerator MoveTo(float end)
    {
        float distanceToMove = end - cachedTransform.localPosition.x;
        float speed = distanceToMove / timeToPoint;

        moving = true;

        // Example: a 200-unit trip starts with a slow zone of 20.
        float curSlowlyDistance = Mathf.Abs(distanceToMove * 0.1f);

        while(moving)
        {
            
            float nextPosition = cachedTransform.localPosition.x + speed * Time.deltaTime;

            // A negative product means the next step would cross end, so the panel jumps exactly
            // onto end.
            if(distanceToMove * (end - nextPosition) < 0f)
            {
                cachedTransform.Translate(end - cachedTransform.localPosition.x, 0f, 0f);
                moving = false;
                UpdatePoints();
                yield return null;
            }
            else
            {
                // Each pass halves both the speed and the zone, and passes repeat while the next
                // position is still inside the zone. Example: 15 from end with a zone of 20 halves
                // once, leaving a zone of 10.
                while(Mathf.Abs(end - nextPosition) < curSlowlyDistance)
                {
                    speed = speed / 2f;
                    curSlowlyDistance = curSlowlyDistance / 2f;
                }

                
                

                
                cachedTransform.Translate(speed * Time.deltaTime, 0, 0f);

                if(Mathf.Abs(speed) < 1)
                {
                    moving = false;
                }

                UpdatePoints();
                yield return null;
            }
            
        }
        
    }

    /// <summary>
    /// Indexes elements[0], so it needs at least one element. Because fDist starts at
    /// float.MaxValue, the loop always settles on the element nearest the origin.
    /// </summary>
    public void UpdatePoints()
    {
        float fDist = float.MaxValue;
        Transform element = null;
        int index = 0;

        if (elements[elements.Count - 1].localPosition.x < -cachedTransform.localPosition.x)
        {
            element = elements[elements.Count - 1];
            index = elements.Count - 1;
        }

        if (elements[0].localPosition.x > -cachedTransform.localPosition.x)
        {

            element = elements[0];
            index = 0;
        }

        for (int i = 0; i < elements.Count; i++)
        {

            Transform el = elements[i];
            float dist = Mathf.Abs(el.localPosition.x + cachedTransform.localPosition.x);

            if (dist < fDist)
            {
                element = el;
                index = i;
                fDist = dist;
            }

        }

        // Example: with distance 100 and percentToMove 0.3, the highlight changes only once the
        // nearest element is within 30 of the origin.
        if (fDist < distance * percentToMove && element != null)
        { 
            UpdatePoints(index, false);
        }
    }

    /// <summary>
    /// Switches on only the point at index and switches every other point off. Asking again for the
    /// same index does nothing unless force is true.
    /// </summary>
    public void UpdatePoints(int index, bool force = false)
    {
        
        if(lastIndex == index && !force)
        {
            return;
        }

        lastIndex = index;

        for(int i = 0; i < mapPoints.Count; i++)
        {
            if(i == index)
            {
                mapPoints[i].Switch(true);
            }
            else
            {
                mapPoints[i].Switch(false);
            }
        }
    }

    /// <summary>
    /// Jumps without animation, using the panel's world x, then refreshes the highlight.
    /// </summary>
    public void MoveToFirst()
    {
        if (elements != null && elements.Count > 0)
        {
            cachedTransform.Translate(-cachedTransform.position.x, 0, 0f);
            UpdatePoints();
        }

    }

    public void MoveToPage(int pageId)
    {
        if (elements != null && elements.Count > 0)
        {
            // Example: with distance 100, page 2 is targeted at x = -200, which brings element 2
            // to the origin.
            cachedTransform.Translate(-pageId * distance - cachedTransform.position.x, 0, 0f);
            UpdatePoints();
        }
    }
    
    
}
