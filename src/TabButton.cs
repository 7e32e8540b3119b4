/*
 * Shows or hides the tab's panel and switches the button's sprite, by name, to the on or off frame
 * for the selection state.
 */
using UnityEngine;

public class TabButton : MonoBehaviour
{
    public string buttonID;
    public GameObject tabPanel;
    public string buttonOnSprite;
    public string buttonOffSprite;

    public void setSelected(bool selected)
    {
        var tk2dSprite = base.gameObject.GetComponent<tk2dSprite>();

        if (tabPanel != null)
        {
            tabPanel.gameObject.SetActive(selected);
        }

        if (selected)
        {
            // If this object has no tk2dSprite, only the panel is toggled.
            if (tk2dSprite)
            {
                tk2dSprite.spriteId = tk2dSprite.GetSpriteIdByName(buttonOnSprite);
            }
        }
        else
        {
            if (tk2dSprite)
            {
                tk2dSprite.spriteId = tk2dSprite.GetSpriteIdByName(buttonOffSprite);
            }
        }
    }
}
