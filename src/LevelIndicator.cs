/*
 * Draws a row of level icons: the first SetLevel creates MAX_UPGRADE_LEVELS icons from the
 * template, then each call lights the first currentLevel of totalLevels, centres them on this
 * object and hides the rest.
 */
using UnityEngine;

public class LevelIndicator : MonoBehaviour
{
	private const int MAX_UPGRADE_LEVELS = 6;
	
	public tk2dSprite LevelIconTemplate;
	private tk2dSprite[] _levelIcons;
	
	public string LevelIconOnSprite = "icon_level_full";
	public string LevelIconOffSprite = "icon_level_empty";
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}

    private void CreateLevelIcons(int totalLevels)
    {
	    _levelIcons = new tk2dSprite[totalLevels];
		    
	    for (int i = 0; i < totalLevels; i++)
	    {
		    tk2dSprite levelIcon = Instantiate(LevelIconTemplate) as tk2dSprite;
		
		    levelIcon.transform.parent = transform;
		    Managers.Sprite.SwapSprite(levelIcon, TSprite.UI, LevelIconOffSprite);
		
		    _levelIcons[i] = levelIcon;
	    }
    }

	public void SetLevel(int currentLevel, int totalLevels)
	{
		// No icons yet, create them
		if (_levelIcons == null || _levelIcons.Length == 0)
		{
			CreateLevelIcons(MAX_UPGRADE_LEVELS);
        }

		if (_levelIcons.Length == 0)
		    return;
			
		// Width is measured on the first icon, scaled by this object's x scale and truncated to
		// whole units.
		int iconWidth = (int)(_levelIcons[0].GetBounds().size.x * transform.localScale.x);
		
		// Find the initial position of the first icon
		int center = (iconWidth * totalLevels)/2;
		// With width 20 and 4 levels, center is 40 + 10 = 50; each icon steps one width right,
		// landing at -30, -10, 10 and 30.
		center += iconWidth/2;
		
		Vector3 pos = new Vector3(-center, 0, 0);
		
		// i counts from 1, so currentLevel 2 lights the first two icons; a totalLevels above six
		// still shows only six.
		int i = 1;
		foreach(tk2dSprite levelIcon in _levelIcons)
		{
			// Gotten enough
			if (i > totalLevels)
			{
				levelIcon.gameObject.SetActive(false);
				continue;
			}
			
			// Swap
			Managers.Sprite.SwapSprite(levelIcon, TSprite.UI, (currentLevel >= i) ? LevelIconOnSprite : LevelIconOffSprite);
			
			levelIcon.transform.localPosition = new Vector3(pos.x + iconWidth, pos.y, pos.z);
			levelIcon.transform.localScale = transform.localScale;
			pos = levelIcon.transform.localPosition;
			i++;
			
			levelIcon.gameObject.SetActive(true);
		}
	}
}
