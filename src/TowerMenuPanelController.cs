/*
 * Positions the tower menu window over a chosen tower and keeps it inside a 768-unit-high screen
 * area. The window registers itself with WindowManager on Awake, and Close(tower) shuts it only
 * for the tower it currently shows.
 */
using System;
using System.Linq;
using UnityEngine;

class TowerMenuPanelController : WindowPanelController
{
	BaseTower tower;
    /// <summary>
    /// Margins from the left, right, bottom and top screen edges, in the order SetTower uses them.
    /// </summary>
    public float[] borderDelta = new float[4]; 
	// Use this for initialization
	void Awake () 
	{
        // Starts hidden and registered under TowerMenu so WindowManager can open it.
        gameObject.SetActive(false);
		WindowManager.instance.InitWindow(WindowTypes.TowerMenu, this);
	}
	
	
	public void SetTower(BaseTower _tower)
	{
		this.tower = _tower;

        // Converts the tower's world position to UI space by subtracting the scaling camera's
        // position and dividing by curScale; the UI layer sits 2000 units up on y.
        cachedTransform.position = new Vector3(
            (tower.cachedTransform.position.x - GameService.instance.worldScaling.scaleCamera.transform.position.x) / GameService.instance.worldScaling.curScale,
            (tower.cachedTransform.position.y - GameService.instance.worldScaling.scaleCamera.transform.position.y) / GameService.instance.worldScaling.curScale + 2000,
            -8);

        // The UI is always 768 units high, with width scaled by aspect, e.g. 1920×1080 gives 768
        // by about 1365.
        float _pixelRatio = 768 * 1.0f / UnityEngine.Screen.height;
        float _height = _pixelRatio * UnityEngine.Screen.height;
        float _width = _pixelRatio * UnityEngine.Screen.width;
        Vector3 _pos = cachedTransform.position;
        // Clamps x and y between the margins, e.g. on that screen x stays within ±682.7 minus the
        // side margins.
        _pos.x = Math.Max(_pos.x, -_width / 2 + borderDelta[0]);
        _pos.x = Math.Min(_pos.x, _width / 2 - borderDelta[1]);
        _pos.y = Math.Max(_pos.y, -_height / 2 + borderDelta[2] + 2000);
        _pos.y = Math.Min(_pos.y, _height / 2 - borderDelta[3] + 2000);
        cachedTransform.position = _pos;
	}

	/// <summary>
	/// A window still holding a tower is closed and forgets it before it opens again.
	/// </summary>
	public override void BeforeOpen ()
	{
		if(tower != null)
		{
			Close();
			tower = null;
		}
	}

	public override void AfterOpen ()
	{
	}
	
	public override void AfterClose ()
	{
	}

    /// <summary>
    /// Only the shown tower can close the menu, so calls from other towers are ignored; closing
    /// also resets the friend button and hides the friends panel.
    /// </summary>
    public void Close(BaseTower _tower)
    {
        if (this.tower == _tower)
        {
            Close();
            GetComponent<TowerMenu>().friendButton.Switch(false);
            GameService.instance.screenUIController.HideFriendsPanel();
            this.tower = null;
        }
    }

}
