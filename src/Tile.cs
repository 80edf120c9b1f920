/*
 * Builds a tile's look from its TileDefinition in Start: the wall variant, a material for each of
 * four edges, and an optional content object at the center. Direction gives the edge index order
 * used by transitionType and by TileGrid's checks.
 */
using UnityEngine;

public enum Direction
{
    North,
    East,
    South,
    West
}

public class Tile : MonoBehaviour
{
    public TileDefinition definition;
    public GameObject[] walls;

    public Material[] transitionMaterials;
    public Renderer[] transitionRenderer;
    public GameObject[] contents;
    public GameObject content;

    // Start is called before the first frame update
    void Start()
    {
        // walls, transitionMaterials and contents are indexed by enum integer values, so their
        // order must follow WallType, TransitionType and Content; transitionRenderer needs four
        // entries.
        walls[(int)definition.wallType].SetActive(true);
        for (int i = 0; i < 4; ++i)
        {
            transitionRenderer[i].sharedMaterial = transitionMaterials[(int)definition.transitionType[i]];
        }

        // A null entry, such as for Nothing, spawns no content.
        if (contents[(int)definition.content] != null)
        {
            content = Instantiate(contents[(int)definition.content], this.transform);
            content.transform.localPosition = Vector3.zero;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
