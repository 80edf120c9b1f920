/*
 * Describes a tile: its wall layout, the transition type on each of its four edges, and its
 * content.
 */
using UnityEngine;

[System.Serializable]
public struct TileDefinition
{
    public enum WallType
    {
        One,
        Two,
        TwoCorner,
        Three,
        Four
    }

    public enum TransitionType
    {
        Wall,
        Pavement,
        Grass,
        Dirt,
        Sand,
        Carpet,
        Void
    }

    public enum Content
    {
        Nothing,
        Sword,
        Monster,
        Key,
        Door,
        Exit
    }

    public WallType wallType;
    public TransitionType[] transitionType;
    public Content content;

    /// <summary>
    /// Each turn moves every edge one index up and the last to index 0; e.g. [Wall, Grass, Dirt,
    /// Sand] turned once becomes [Sand, Wall, Grass, Dirt].
    /// </summary>
    public void Rotate(int times)
    {
        // Make a copy
        var temp = new TransitionType[transitionType.Length];
        System.Array.Copy(transitionType, temp, transitionType.Length);
        // Copying the struct still shares the array, so replacing it first keeps a by-value
        // caller's definition unrotated.
        transitionType = temp;

        for (int i = 0; i < times; ++i)
        {
            var last = transitionType[transitionType.Length - 1];
            for (int j = transitionType.Length - 1; j > 0; --j)
            {
                transitionType[j] = transitionType[j - 1];
            }
            transitionType[0] = last;
        }
    }
}
