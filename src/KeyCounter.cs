/*
 * Shows a count on the attached Text as "x" and the number, e.g. "x3".
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyCounter : MonoBehaviour
{
    Text text;

    void Start()
    {
        text = GetComponent<Text>();
    }

    public void UpdateValue(int value)
    {
        text.text = string.Format("x{0}", value);
    }
}
