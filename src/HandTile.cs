/*
 * Gives hand-tile feedback: the tile grows to 0.6 scale while hovered or selected and spins about
 * the up axis while selected. Otherwise it is reset to 0.4 and no rotation.
 */
using UnityEngine;

public class HandTile : MonoBehaviour
{
    public bool hover;
    public bool selected;

    private void Start()
    {

    }

    private void Update()
    {
        if (hover || selected)
        {
            transform.localScale = Vector3.one * 0.6f;
        }
        else
        {
            transform.localScale = Vector3.one * 0.4f;
        }

        if (selected)
        {
            transform.localRotation = Quaternion.AngleAxis(Time.deltaTime * 200f, Vector3.up) * transform.localRotation;
        }
        else
        {
            transform.localRotation = Quaternion.identity;
        }

        // Cleared each frame; Hand.Update sets it again while the cursor is over the tile.
        hover = false;
    }
}
