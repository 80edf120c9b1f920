/*
 * Enables level buttons only up to saved progress; child i is treated as the button for level i.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionPanel : MonoBehaviour
{
    Button[] levelButtons;

    void Start()
    {
        levelButtons = new Button[transform.childCount];
        for (int i = 0; i < levelButtons.Length; ++i)
        {
            levelButtons[i] = transform.GetChild(i).GetComponent<Button>();
            // E.g. with lastLevelReached 2, children 0 to 2 stay usable and 3 onward are disabled.
            if (SaveManager.lastLevelReached < i)
            {
                levelButtons[i].interactable = false;
            }
        }
    }
}
