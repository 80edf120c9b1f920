/*
 * Runs the board. Start makes every cell empty with four Void edges and a box collider, adds the
 * start tile, moves the player onto it and sets up the bounds, markers and camera. Each frame the
 * cursor ray picks a cell. Over an empty cell the preview appears there. A left click places the
 * tile if CanPlace finds no clashing edge, or else marks each clash with a sound and a particle.
 * Cell (x, y) spans world x from -x-1 to -x and z from y to y+1.
 */
using UnityEngine;

public class TileGrid : MonoBehaviour
{
    public Level level;
    /// <summary>
    /// Copied from level once in Start; CreateGrid reuses them when the level is reloaded.
    /// </summary>
    int width;
    int height;

    public GameObject boundsLinePrefab;
    public GameObject circlePrefab;
    public Transform cameraContainer;

    public GameObject player;

    /// <summary>
    /// Holds the rotated definitions of placed tiles.
    /// </summary>
    TileDefinition[,] gridTiles;
    /// <summary>
    /// One per cell, removed once a tile is placed there, so an unfilled cell keeps a solid unit
    /// box.
    /// </summary>
    Collider[,] colliders;

    /// <summary>
    /// Owns every cell collider, so destroying it on reload discards them all at once.
    /// </summary>
    GameObject collideOwner;

    public GameObject errorParticle;

    public AudioClip placeSound;
    public AudioClip errorSound;

    void Start()
    {
        width = level.width;
        height = level.height;
        CreateGrid();

        CreateBounds();

        CreateCircles();

        PlaceCamera();
    }

    public void CreateGrid()
    {

        if (collideOwner != null) Destroy(collideOwner);
        gridTiles = new TileDefinition[width, height];
        colliders = new Collider[width, height];

        collideOwner = new GameObject("Colliders");

        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                // Four Void edges mark the cell as empty for Update's preview check and for
                // CanPlace, where a Void neighbour clashes with nothing.
                gridTiles[x, y] = new TileDefinition() { transitionType = new TileDefinition.TransitionType[] { TileDefinition.TransitionType.Void, TileDefinition.TransitionType.Void, TileDefinition.TransitionType.Void, TileDefinition.TransitionType.Void } };

                colliders[x, y] = collideOwner.AddComponent<BoxCollider>();
                var boxCol = colliders[x, y] as BoxCollider;
                // E.g. cell (2, 1) gets a box spanning world x -3 to -2 and z 1 to 2.
                boxCol.center = new Vector3(-x - 0.5f, 0.5f, y + 0.5f);
                boxCol.size = Vector3.one;
            }
        }

        AddTileToGrid(level.startX, level.startY, level.start, level.startRotation);

        var controller = player.GetComponent<CharacterController>();
        // The controller is disabled while the player is moved, because an enabled
        // CharacterController can override a direct position change.
        controller.enabled = false;
        player.transform.position = new Vector3(-level.startX - 0.5f, 0.1f, level.startY + 0.5f);
        controller.enabled = true;
    }

    void CreateBounds()
    {
        // The four lines trace the rectangle from (0, 0, 0) to (-width, 0, height).
        var b1 = Instantiate(boundsLinePrefab).GetComponent<LineRenderer>();
        b1.SetPosition(0, Vector3.zero);
        b1.SetPosition(1, Vector3.left * width);

        var b2 = Instantiate(boundsLinePrefab).GetComponent<LineRenderer>();
        b2.SetPosition(0, Vector3.forward * height);
        b2.SetPosition(1, Vector3.forward * height + Vector3.left * width);

        var b3 = Instantiate(boundsLinePrefab).GetComponent<LineRenderer>();
        b3.SetPosition(0, Vector3.zero);
        b3.SetPosition(1, Vector3.forward * height);

        var b4 = Instantiate(boundsLinePrefab).GetComponent<LineRenderer>();
        b4.SetPosition(0, Vector3.left * width);
        b4.SetPosition(1, Vector3.forward * height + Vector3.left * width);
    }

    void CreateCircles()
    {
        // Markers go only on interior corners; e.g. a 3 by 2 grid gets them at x 1 and 2 with z 1.
        for (int x = 1; x < width; ++x)
        {
            for (int y = 1; y < height; ++y)
            {
                Instantiate(circlePrefab, Vector3.left * x + Vector3.forward * y, circlePrefab.transform.rotation);
            }
        }
    }

    void PlaceCamera()
    {
        // Backs the camera rig away from the grid center along its view direction by the grid
        // height, so taller grids get a farther camera.
        float distance = height;
        var dir = Camera.main.transform.forward * -distance;

        cameraContainer.transform.position = (Vector3.left * width / 2f) + (Vector3.forward * height / 2f) + dir;
    }

    public void AddTileToGrid(int x, int y, TileDefinition tileDefinition, int rotation)
    {
        var tileObject = Instantiate(GameManager.Instance.tilePrefab, Vector3.left * (x + 0.5f) + Vector3.forward * (y + 0.5f), Quaternion.AngleAxis(90 * rotation, Vector3.up)).GetComponent<Tile>();
        // The Tile keeps the unrotated definition and is turned by its transform, while the
        // rotated copy is stored for neighbour checks.
        tileObject.definition = tileDefinition;

        // tileDefinition is a struct copy and Rotate allocates its own array, so the caller's
        // definition is left unrotated.
        tileDefinition.Rotate(rotation);

        gridTiles[x, y] = tileDefinition;
        
        // Removing the cell's box opens the cell; the null check skips a cell whose box is already
        // gone.
        if (colliders[x, y] != null)
        {
            Destroy(colliders[x, y]);
            colliders[x, y] = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, 1 << gameObject.layer))
        {
            // Reverses the world mapping; e.g. a hit at (-2.3, 0, 1.7) is cell (2, 1).
            var x = Mathf.FloorToInt(-hit.point.x);
            var y = Mathf.FloorToInt(hit.point.z);

            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                // Only the north edge is tested; in an unfilled cell all four edges are Void.
                if (GameManager.Instance.previewTile != null && gridTiles[x, y].transitionType[0] == TileDefinition.TransitionType.Void)
                {
                    var previewTile = GameManager.Instance.previewTile;
                    previewTile.SetActive(true);
                    previewTile.transform.position = new Vector3(-x - 0.5f, 0f, y + 0.5f);

                    if (Input.GetMouseButtonDown(0))
                    {
                        var rotations = previewTile.GetComponent<PreviewTile>().rotations;
                        var tileDefinition = previewTile.GetComponent<Tile>().definition;
                        var errors = CanPlace(x, y, tileDefinition, rotations);
                        if (errors == 0)
                        {
                            AudioManager.Instance.Play(placeSound, new Vector3(-x - 0.5f, 0f, y + 0.5f));
                            AddTileToGrid(x, y, tileDefinition, rotations);
                            GameManager.Instance.TilePlaced();
                        }
                        else
                        {
                            AudioManager.Instance.Play(errorSound, new Vector3(-x - 0.5f, 0f, y + 0.5f));
                            // The bits follow Direction values 1 North, 2 East, 4 South and 8
                            // West. Each particle sits at the middle of that edge: north at z = y,
                            // south at z = y + 1, east at world x = -x - 1 and west at -x.
                            if ((errors & 0x1) > 0)
                            {
                                AddErrorAtPosition(-x - 0.5f, y);
                            }
                            if ((errors & 0x2) > 0)
                            {
                                AddErrorAtPosition(-x - 1f, y + 0.5f);
                            }
                            if ((errors & 0x4) > 0)
                            {
                                AddErrorAtPosition(-x - 0.5f, y + 1f);
                            }
                            if ((errors & 0x8) > 0)
                            {
                                AddErrorAtPosition(-x, y + 0.5f);
                            }
                        }
                    }
                }
            }
        }
    }

    void AddErrorAtPosition(float x, float z)
    {
        Instantiate(errorParticle, new Vector3(x, 0f, z), Quaternion.identity);
    }

    TileDefinition.TransitionType GetTileTransition(int x, int y, Direction direction)
    {
        // Outside the grid reads as Wall, so a border tile needs a Wall edge facing outward.
        if (x < 0 || x >= width || y < 0 || y >= height)
        {
            return TileDefinition.TransitionType.Wall;
        }

        return gridTiles[x, y].transitionType[(int)direction];
    }

    // Returns 0 if placed correctly, otherwise returns a combination of Direction bitmasks
    int CanPlace(int x, int y, TileDefinition definition, int rotation)
    {
        int result = 0;
        // Rotating the by-value copy does not alter the preview's definition, since Rotate
        // replaces the array first.
        definition.Rotate(rotation);

        // Each side compares this tile's edge with the neighbour's facing edge: the cell at y - 1
        // gives its South edge against this North edge. E.g. Dirt there against Grass here sets
        // bit 1.
        TileDefinition.TransitionType tileToCheck = GetTileTransition(x, y - 1, Direction.South);
        if (tileToCheck != TileDefinition.TransitionType.Void && tileToCheck != definition.transitionType[(int)Direction.North])
        {
            result |= (1 << (int)Direction.North);
        }

        tileToCheck = GetTileTransition(x + 1, y, Direction.West);
        if (tileToCheck != TileDefinition.TransitionType.Void && tileToCheck != definition.transitionType[(int)Direction.East])
        {
            result |= (1 << (int)Direction.East);
        }

        tileToCheck = GetTileTransition(x, y + 1, Direction.North);
        if (tileToCheck != TileDefinition.TransitionType.Void && tileToCheck != definition.transitionType[(int)Direction.South])
        {
            result |= (1 << (int)Direction.South);
        }

        tileToCheck = GetTileTransition(x - 1, y, Direction.East);
        if (tileToCheck != TileDefinition.TransitionType.Void && tileToCheck != definition.transitionType[(int)Direction.West])
        {
            result |= (1 << (int)Direction.West);
        }

        return result;
    }
}
