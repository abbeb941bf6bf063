/*
 * Shows a single-use tip bubble built from two end caps and a tiled centre stretched to a given
 * width. Open sets the width, places one arrow and hides the other, positions the bubble and fills
 * the label with localized text. In Different mode the bubble is placed on whichever side of the
 * target has room on screen. Update destroys the bubble on the first frame the left mouse button
 * is down or held, telling the tutorial first.
 */
using UnityEngine;


internal class Tooltip : BaseBehaviour
{
    /// <summary>
    /// Total width. The tiled centre gets width - 30 and each cap sits at ±(width - 30) / 2.
    /// </summary>
    public float width;

    public tk2dTiledSprite centerPart;
    public tk2dSprite leftPart;
    public tk2dSprite rightPart;

    public tk2dTextMesh label;

    public Transform topArrow;
    public Transform bottomArrow;

    public BaseTutorial tutorial;


    public enum ArrowPos
    {
        Top,
        BottomLeft,
        BottomRight,
        Right,
        Different
    }

    public enum TextType
    {
        ClickPlay,
        ClickToRepair,
        ClickToUpgrade,
        SaveTower,
        BuyUpgrade,
        BonusesText
    }

    public string clickPlay;
    public string clickToRepair;
    public string clickToUpgrade;
    public string saveTowerText;
    public string buyUpgradeText;
    public string bonusesText;


    /// <summary>
    /// Meant to be called once per instance. It only ever deactivates arrows, and the Right case
    /// rotates the arrow a further 90 degrees on each call.
    /// </summary>
    public void Open(float _width, ArrowPos arrowPos, TextType textType, Vector3 pos)
    {
        width = _width;

        centerPart.dimensions = new Vector2(width - 30f, centerPart.dimensions.y);

        leftPart.transform.localPosition = new Vector3(-(_width - 30f) / 2f, 0f, 0f);
        rightPart.transform.localPosition = new Vector3((_width - 30f) / 2f, 0f, 0f);

        // Example: a width of 230 gives a wrap width of 200 * 100 = 20000.
        label.wordWrapWidth = ((int)(_width - 30f))*100;
        // Aligns the label with the inner left edge, slightly in front of the bubble.
        label.transform.localPosition = new Vector3(-(_width - 30f) / 2f, 0f, 0f - 0.02f);

        switch (arrowPos)
        {
            case ArrowPos.Top:
                // The arrow sits 30 in from the right end, so a width of 230 puts it at x = 85.
                topArrow.localPosition = new Vector3(_width / 2 - 30f, 75.9f, 0f - 0.02f);
                bottomArrow.gameObject.SetActive(false);
                cachedTransform.position = pos;
                break;

            case ArrowPos.BottomLeft:
                // Mirror of Top on the lower edge, 30 in from the left end.
                bottomArrow.localPosition = new Vector3(-_width / 2 + 30f, -75.9f, 0f - 0.02f);
                topArrow.gameObject.SetActive(false);
                cachedTransform.position = pos;
                break;

            case ArrowPos.BottomRight:
                bottomArrow.localPosition = new Vector3(_width / 2 - 30f, -75.9f, 0f - 0.02f);
                topArrow.gameObject.SetActive(false);
                cachedTransform.position = pos;
                break;

            case ArrowPos.Right:
                // Reuses the bottom arrow, moving it 10 past the right edge and turning it
                // sideways.
                bottomArrow.localPosition = new Vector3(_width / 2 + 10f, 30f, 0f - 0.02f);
                
                bottomArrow.Rotate(0f, 0f, 90f);
                topArrow.gameObject.SetActive(false);
                cachedTransform.position = pos;
                break;

            case ArrowPos.Different:

                const float standartHeidht = 768f;

                // Converts screen pixels into a 768-tall reference. Example: a screen height of
                // 1536 gives a scale of 0.5.
                float scale = standartHeidht / Screen.height;


                // The target is expressed relative to the scale camera and divided by curScale. If
                // the point has more than 300 units to its left inside the half-screen, the bubble
                // goes 150 to its left with the arrow near the right end; otherwise it goes 150 to
                // the right with the arrow near the left end.
                if ((pos.x - GameService.instance.worldScaling.scaleCamera.transform.position.x) / GameService.instance.worldScaling.curScale - 300 > -Screen.width * scale / 2)
                {
                    // With more than 200 units below the point, the bubble is offset +1900 with
                    // the top arrow. Otherwise it is offset +2100 with the bottom arrow.
                    if ((pos.y - GameService.instance.worldScaling.scaleCamera.transform.position.y) / GameService.instance.worldScaling.curScale - 200 > -Screen.height * scale / 2)
                    {
                        cachedTransform.position = new Vector3((pos.x - GameService.instance.worldScaling.scaleCamera.transform.position.x) / GameService.instance.worldScaling.curScale - 150f, (pos.y - GameService.instance.worldScaling.scaleCamera.transform.position.y) / GameService.instance.worldScaling.curScale + 1900f, -3f);
                        topArrow.localPosition = new Vector3(_width / 2 - 30f, 75.9f, 0f - 0.02f);
                        bottomArrow.gameObject.SetActive(false);

                    }
                    else
                    {
                        cachedTransform.position = new Vector3((pos.x - GameService.instance.worldScaling.scaleCamera.transform.position.x) / GameService.instance.worldScaling.curScale - 150f, (pos.y - GameService.instance.worldScaling.scaleCamera.transform.position.y) / GameService.instance.worldScaling.curScale + 2100f, -3f);
                        bottomArrow.localPosition = new Vector3(_width / 2 - 30f, -75.9f, 0f - 0.02f);
                        topArrow.gameObject.SetActive(false);

                    }
                }
                else
                {
                    if ((pos.y - GameService.instance.worldScaling.scaleCamera.transform.position.y) / GameService.instance.worldScaling.curScale - 200 > -Screen.height * scale / 2)
                    {
                        cachedTransform.position = new Vector3((pos.x - GameService.instance.worldScaling.scaleCamera.transform.position.x) / GameService.instance.worldScaling.curScale + 150f, (pos.y - GameService.instance.worldScaling.scaleCamera.transform.position.y) / GameService.instance.worldScaling.curScale + 1900f, -3f);
                        topArrow.localPosition = new Vector3(-_width / 2 + 30f, 75.9f, 0f - 0.02f);
                        bottomArrow.gameObject.SetActive(false);

                    }
                    else
                    {
                        cachedTransform.position = new Vector3((pos.x - GameService.instance.worldScaling.scaleCamera.transform.position.x) / GameService.instance.worldScaling.curScale + 150f, (pos.y - GameService.instance.worldScaling.scaleCamera.transform.position.y) / GameService.instance.worldScaling.curScale + 2100f, -3f);
                        bottomArrow.localPosition = new Vector3(-_width / 2 + 30f, -75.9f, 0f - 0.02f);
                        topArrow.gameObject.SetActive(false);

                    }
                }



                break;
        }

        // Each field holds a key that LanguageDispatcher resolves to display text at open time.
        switch (textType)
        {
            case TextType.ClickPlay:
                label.text = LanguageDispatcher.instance.GetString(clickPlay);
                break;
            case TextType.ClickToRepair:
                label.text = LanguageDispatcher.instance.GetString(clickToRepair);
                break;
            case TextType.ClickToUpgrade:
                label.text = LanguageDispatcher.instance.GetString(clickToUpgrade);
                break;
            case TextType.SaveTower:
                label.text = LanguageDispatcher.instance.GetString(saveTowerText);
                break;
            case TextType.BuyUpgrade:
                label.text = LanguageDispatcher.instance.GetString(buyUpgradeText);
                break;
            case TextType.BonusesText:
                label.text = LanguageDispatcher.instance.GetString(bonusesText);
                break;
        }



    }

    void Update()
    {
        // GetMouseButton also fires while the button is held, so a press already in progress when
        // the bubble opens closes it on the next frame.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
        {

            if (tutorial != null)
            {
                tutorial.CloseTip();
            }
            Destroy(gameObject);
        }
    }
}
