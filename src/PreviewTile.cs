/*
 * Turns the preview by a quarter per right click and eases the visible rotation over rotateTime.
 * TileGrid reads rotations (0 to 3) when placing.
 */
using UnityEngine;

public class PreviewTile : MonoBehaviour
{
    public float rotateTime = 0.25f;
    float rotateProgress = 0f;

    public int rotations = 0;

    private void Start()
    {
        rotateProgress = 0f;

        // The preview's colliders are off, so it takes no part in raycasts or collisions.
        System.Array.ForEach(GetComponentsInChildren<Collider>(), c => c.enabled = false);
    }

    void Update()
    {
        // Clicks are ignored until the current quarter-turn animation finishes.
        if (Input.GetMouseButtonDown(1) && rotateProgress == 0f)
        {
            rotations = (rotations + 1) % 4;
            rotateProgress = rotateTime;
        }
        else if (rotateProgress > 0f)
        {
            rotateProgress -= Time.deltaTime;
            if (rotateProgress < 0f)
            {
                rotateProgress = 0f;
            }

            // E.g. rotations 1 with 0.125 of 0.25 s left gives 90 - 0.125 × 360 = 45 degrees.
            this.transform.rotation = Quaternion.AngleAxis(rotations * 90f - rotateProgress * (90f / rotateTime), Vector3.up);
        }
    }
}
