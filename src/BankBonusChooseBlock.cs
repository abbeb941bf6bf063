/*
 * Shows a looping carousel of bonus elements placed beetweenDistance apart along x inside content.
 * An element is centred when its local x plus content's local x is 0, so moves slide content by
 * whole spacings. To make the row endless, an element at one end jumps a full ring width to the
 * other end. On each frame the outgoing and incoming elements are scaled and greyed between 0.7
 * and 1 by their distance from the centre. When a move ends, currentElement changes,
 * bonusTabController is re-initialised for its bonus type and the arrow colliders are re-enabled.
 * Init must run before any move because it sets currentElement.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class BankBonusChooseBlock : BaseBehaviour
{
    public BonusTabController bonusTabController;
    public Transform content;
    private BankBonusChooseBlockElement currentElement;

    public List<BankBonusChooseBlockElement> elements = new List<BankBonusChooseBlockElement>();
    /// <summary>
    /// Speed in units per second for the arrow moves; FastShowCoroutine uses a fixed 2000 instead.
    /// </summary>
    public float startSpeed;

    public Collider rightButton;
    public Collider leftButton;

    /// <summary>
    /// The ring spans beetweenDistance * elements.Count, which is the jump used for wrapping.
    /// </summary>
    private float beetweenDistance = 250;

    public void Init()
    {
        foreach(var element in elements)
        {
            element.Init();
        }
        if(currentElement == null)
        {
            // With an empty list this throws; on later Init calls the previous selection is kept.
            currentElement = elements[0];
        }
        bonusTabController.InitElements(currentElement.bonusType);
    }

    public void ShowBonus(BonusTypes bonusType)
    {
        // First throws InvalidOperationException when no element has this bonus type.
        var element = elements.First(a => a.bonusType == bonusType);
        StartCoroutine(FastShowCoroutine(element));
    }

    private IEnumerator FastShowCoroutine(BankBonusChooseBlockElement futureElement)
    {
        // The target is centred once content reaches the negative of its local x.
        var goalPos = -futureElement.cachedTransform.localPosition.x;
        // This path only moves content toward negative x, so a goal to the right is pushed one
        // ring width left. Example: 4 elements, content at -250, target at 0: the goal of 0
        // becomes -1000.
        if (content.localPosition.x < goalPos)
        {
            goalPos -= beetweenDistance * elements.Count;
        }
        float distance = Mathf.Abs(goalPos - content.localPosition.x);

        float moveDistance = 0;
        float curSpeed = 2000f;

        bool waitBreak = false;
        while (!waitBreak)
        {
            float delta = curSpeed * Time.deltaTime;
            // The last frame steps exactly onto the goal and ends the loop.
            if (content.localPosition.x - delta > goalPos)
            {
                content.Translate(-delta, 0, 0);
            }
            else
            {
                content.Translate(goalPos - content.localPosition.x, 0, 0);
                waitBreak = true;
            }

            // For every spacing travelled, the leftmost element jumps a ring width right so
            // elements keep appearing on the right.
            moveDistance += delta;
            if (moveDistance >= beetweenDistance)
            {
                moveDistance -= beetweenDistance;
                elements.OrderBy(a => a.cachedTransform.localPosition.x).First().cachedTransform.Translate(beetweenDistance * elements.Count, 0, 0);
            }

            var dist = Mathf.Abs(futureElement.cachedTransform.localPosition.x + content.localPosition.x);
            // Scale and grey are 0.7 beyond 100 units from the centre and rise linearly to 1 at
            // the centre. Example: a distance of 40 gives 0.7 + 60 / 100 * 0.3 = 0.88.
            if (dist > 100)
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                futureElement.SetColor(0.7f);
            }
            else
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist) / 100f * 0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                futureElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }


            // The old element is faded the same way as it leaves; no other elements are touched
            // during the move.
            dist = Mathf.Abs(currentElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                currentElement.SetColor(0.7f);
            }
            else
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist) / 100f * 0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                currentElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }

            yield return null;
        }
        currentElement = futureElement;

        bonusTabController.InitElements(currentElement.bonusType);

        rightButton.enabled = true;
        leftButton.enabled = true;
    }

    public void RightClick()
    {
        StartCoroutine(RightCoroutine());
        // Disabling both arrows stops a second move from starting mid-animation; the coroutine
        // turns them back on when it ends.
        rightButton.enabled = false;
        leftButton.enabled = false;
    }

    private IEnumerator RightCoroutine()
    {
        // The right neighbour is found by exact float equality with -content.x + spacing; First
        // throws if no element sits exactly there.
        var futureElement = elements.First(a => a.cachedTransform.localPosition.x == -content.localPosition.x + beetweenDistance);
        // Moving content one spacing left brings the right neighbour to the centre.
        float goalPos = content.localPosition.x - beetweenDistance;

        bool waitBreak = false;
        while(!waitBreak)
        {
            float delta = startSpeed * Time.deltaTime;
            if (content.localPosition.x - delta > goalPos)
            {
                content.Translate(-delta, 0, 0);
            }
            else
            {
                content.Translate(goalPos - content.localPosition.x, 0, 0);
                waitBreak = true;
            }

            var dist = Mathf.Abs(futureElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                futureElement.SetColor(0.7f);
            }
            else
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist)/100f*0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                futureElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }


            dist = Mathf.Abs(currentElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                currentElement.SetColor(0.7f);
            }
            else
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist)/100f*0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                currentElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }
            
            yield return null;
        }
        currentElement = futureElement;
        // After the move, the leftmost element wraps to the far right, so the next right click
        // still finds a neighbour.
        elements.OrderBy(a => a.cachedTransform.localPosition.x).First().cachedTransform.Translate(beetweenDistance * elements.Count, 0, 0);

        bonusTabController.InitElements(currentElement.bonusType);

        rightButton.enabled = true;
        leftButton.enabled = true;

    }
    
    public void LeftClick()
    {
        StartCoroutine(LeftCoroutine());
        rightButton.enabled = false;
        leftButton.enabled = false;
    }

    private IEnumerator LeftCoroutine()
    {
        var goalPos = content.localPosition.x + beetweenDistance;
        // The left neighbour must already exist at -content.x - spacing before any wrapping.
        var futureElement = elements.First(a => a.cachedTransform.localPosition.x == -content.localPosition.x - beetweenDistance);
        // The rightmost element jumps a ring width left before the move, mirroring the wrap that
        // RightCoroutine does after its move.
        elements.OrderByDescending(a => a.cachedTransform.localPosition.x).First().cachedTransform.Translate(-beetweenDistance * elements.Count, 0, 0);

        bool waitBreak = false;
        while (!waitBreak)
        {
            float delta = startSpeed*Time.deltaTime;
            // Content moves toward positive x here, clamped at the goal.
            if (content.localPosition.x + delta < goalPos)
            {
                content.Translate(delta, 0, 0);
            }
            else
            {
                content.Translate(goalPos - content.localPosition.x, 0, 0);
                waitBreak = true;
            }

            var dist = Mathf.Abs(futureElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                futureElement.SetColor(0.7f);
            }
            else
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist) / 100f * 0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                futureElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }


            dist = Mathf.Abs(currentElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                currentElement.SetColor(0.7f);
            }
            else
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist) / 100f * 0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                currentElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }

            yield return null;
        }
        currentElement = futureElement;

        bonusTabController.InitElements(currentElement.bonusType);

        rightButton.enabled = true;
        leftButton.enabled = true;
    }

    public void ClickItem(BankBonusChooseBlockElement item)
    {
        // Clicking the centred element does nothing.
        if (item == currentElement)
        {
            return;
        }

        var indexOfItem = elements.IndexOf(item);
        var indexOfCurrent = elements.IndexOf(currentElement);
        // Only neighbours by list index start a move, with wrapping between the last index and the
        // first. Example: with 4 elements and current index 3, item 0 moves right; any farther
        // element is ignored.
        if (indexOfItem == indexOfCurrent + 1 || (indexOfItem == 0 && indexOfCurrent == elements.Count - 1))
        {
            RightClick();
        }
        else
        {
            if (indexOfItem == indexOfCurrent - 1 || (indexOfCurrent == 0 && indexOfItem == elements.Count - 1))
            {
                LeftClick();
            }
        }
    }
}
