/*
 * Level data: grid size, the pre-placed start tile with its cell and quarter turns, and the tiles
 * dealt to the hand.
 */
using UnityEngine;

[CreateAssetMenu]
public class Level : ScriptableObject
{
    public int width;
    public int height;

    public TileDefinition start;
    public int startX;
    public int startY;
    public int startRotation;

    public TileDefinition[] tiles;
}
