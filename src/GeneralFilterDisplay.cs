/*
 * Shows the sort button only when there are at least minCards cards or some filter is active, and
 * puts the active selection count in its label; for example, 5 cards with 2 selections shows "Sort
 * (2)".
 */
using UnityEngine;

public class GeneralFilterDisplay : MonoBehaviour
{
    public GameObject button;
    public tk2dTextMesh buttonLabel;
    public int minCards = 12;

    void Start()
    {

    }

    public void Refresh(int numCards, FilterSettingList settings)
    {
        int numSelections = settings.getNumSelections();
        
        Refresh(numCards, numSelections);
    }
    public void Refresh(int numCards, int numSelections){
        button.SetActive(numCards >= minCards || numSelections > 0);
        if (button.activeSelf)
        {
            if (numSelections > 0)
            {
                buttonLabel.text = "Sort (" + numSelections + ")";
            }
            else
            {
                buttonLabel.text = "Sort";
            }
        }
    }


}
