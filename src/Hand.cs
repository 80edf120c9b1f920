/*
 * Shows the level's tiles as a hand of small tiles the player picks from with the mouse.
 * InitializeHand spawns them in rows of up to ten. Update flags the hovered tile, and a left click
 * selects it and has GameManager create the matching preview. Placed tiles are hidden, and
 * AllTilesPlaced checks whether every one is hidden.
 */
using UnityEngine;

public class Hand : MonoBehaviour
{
    public float tileLength;
    public Level level;

    HandTile[] handTiles;

    private void Start()
    {
        InitializeHand();
    }

    public void InitializeHand()
    {
        // handTiles[i] holds the tile built from level.tiles[i].
        handTiles = new HandTile[level.tiles.Length];
        int tilesCount = level.tiles.Length;

        int globalIndex = 0;
        while (tilesCount > 0)
        {
            // Each row holds up to ten tiles; e.g. 13 tiles make a row of 10 and then a row of 3.
            int tilesPerRow = Mathf.Min(10, tilesCount);
            int zPos = 0;

            // When there are more than ten tiles, rows begun while more than ten remain sit at z
            // -0.25 and the final row at +0.25. Ten tiles or fewer stay at 0.
            if (level.tiles.Length > 10)
            {
                if (tilesCount > 10)
                {
                    zPos = -1;
                }
                else
                {
                    zPos = 1;
                }
            }

            for (int i = 0; i < tilesPerRow; ++i)
            {
                GameObject tile = Instantiate(GameManager.Instance.tilePrefab, this.transform);
                handTiles[globalIndex] = tile.AddComponent<HandTile>();
                // Centers the row: tile i is offset by (i - (n - 1) / 2) tile lengths; e.g. with 3
                // tiles, the offsets are -1, 0 and +1.
                tile.transform.localPosition = Vector3.left * (i - (tilesPerRow - 1) / 2f) * tileLength + (Vector3.forward * zPos * 0.25f);
                tile.GetComponent<Tile>().definition = level.tiles[globalIndex];
                tile.transform.localScale = Vector3.one * 0.4f;

                globalIndex++;
            }

            tilesCount -= tilesPerRow;
        }
    }

    /// <summary>
    /// Tiles are hidden rather than destroyed, so AllTilesPlaced can treat inactive as placed.
    /// </summary>
    public void RemoveSelected()
    {
        for (int i = 0; i < handTiles.Length; ++i)
        {
            if (handTiles[i].selected)
            {
                handTiles[i].gameObject.SetActive(false);
            }
        }
    }

    public bool AllTilesPlaced()
    {
        for (int i = 0; i < handTiles.Length; ++i)
        {
            if (handTiles[i].gameObject.activeSelf)
            {
                return false;
            }
        }

        return true;
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;
        // Layer mask 1 limits the ray to the Default layer, within 32 units.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 32f, 1))
        {
            var handTile = hit.transform.GetComponentInParent<HandTile>();
            if (handTile != null) {
                // HandTile.Update clears hover every frame, so it has to be set again on each
                // frame the cursor stays on the tile.
                handTile.hover = true;
                if (Input.GetMouseButtonDown(0))
                {
                    // Clearing every flag first keeps only the clicked tile selected.
                    for (int i = 0; i < handTiles.Length; ++i)
                    {
                        handTiles[i].selected = false;
                    }
                    handTile.selected = true;
                    GameManager.Instance.SelectTile(handTile.GetComponent<Tile>().definition);
                }
            }
        }
    }
}
