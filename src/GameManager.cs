/*
 * Coordinates a play session: Awake takes the current Level from allLevels and hands it to the
 * grid and the hand. It holds the selected preview tile and counts keys per type for the UI
 * counters. It also runs the exit fade, which then advances to the next level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public static GameManager Instance { get { return instance; } }

    /// <summary>
    /// Static so it survives reloading PlayScene; MenuManager sets it before loading the scene.
    /// </summary>
    public static int levelNumber = 0;
    public Level[] allLevels;
    public GameObject tilePrefab;
    public TileGrid grid;
    public Hand hand;

    public Level level;
    public GameObject previewTile;

    public Dictionary<Key.KeyType, int> keys;

    public GameObject previewParticlePrefab;

    /// <summary>
    /// Indexed by the integer value of Key.KeyType, so entry 0 is the Sword counter and entry 1 the
    /// Key counter.
    /// </summary>
    public KeyCounter[] counters;

    public GameObject placeText;
    float placeTextTime;

    public AudioClip stairsSound;

    public Image fadeBlack;
    /// <summary>
    /// Seconds left in the exit fade; while above zero, ReachExit does nothing.
    /// </summary>
    float endTime = 0f;

    private void Awake()
    {
        instance = this;
        
        keys = new Dictionary<Key.KeyType, int>();

        // Awake runs before the Start of TileGrid and Hand, so both have their level when they
        // build from it.
        level = allLevels[levelNumber];
        grid.level = level;
        hand.level = level;
    }

    /// <summary>
    /// Restarts the level in place by destroying every active Tile (placed and hand), zeroing keys
    /// and counters, and rebuilding the grid and hand.
    /// </summary>
    public void Reload()
    {
        var tiles = FindObjectsOfType<Tile>();
        foreach (var tile in tiles)
        {
            Destroy(tile.gameObject);
        }

        // FindObjectsOfType skips inactive objects, and the preview stays inactive until it is
        // over the grid, so it is destroyed separately.
        if (previewTile != null) {
            Destroy(previewTile);
            previewTile = null;
        }

        keys.Clear();
        for (int i = 0; i < counters.Length; ++i)
        {
            counters[i].UpdateValue(0);
        }

        grid.CreateGrid();
        hand.InitializeHand();
    }

    public void ReachExit()
    {
        if (endTime > 0f) return;
        // If tiles remain in hand, show the reminder for three seconds (counted down in Update)
        // instead of leaving.
        if (!hand.AllTilesPlaced())
        {
            placeText.SetActive(true);
            placeTextTime = 3f;
            return;
        }

        AudioManager.Instance.Play(stairsSound, Vector3.zero);
        endTime = 1f;
        fadeBlack.gameObject.SetActive(true);
    }

    public void LoadNextLevel()
    {
        levelNumber++;

        if (levelNumber == allLevels.Length)
        {
            // End scene
            SceneManager.LoadScene("End");
            return;
        }

        // The save is written only when the level is beyond the recorded best, so replaying
        // earlier levels never lowers progress.
        if (SaveManager.lastLevelReached < levelNumber)
        {
            SaveManager.SaveLevelReached(levelNumber);
        }

        // Reload to get next level
        SceneManager.LoadScene("PlayScene");
    }

    public void ReturnToTitle()
    {
        SceneManager.LoadScene("Title");
    }

    /// <summary>
    /// Replaces any earlier preview and adds PreviewTile for rotation. The preview stays inactive
    /// until TileGrid shows it over an empty cell.
    /// </summary>
    public void SelectTile(TileDefinition definition)
    {
        if (previewTile != null) {
            Destroy(previewTile);
        }

        previewTile = Instantiate(tilePrefab);
        previewTile.AddComponent<PreviewTile>();
        previewTile.GetComponent<Tile>().definition = definition;
        previewTile.SetActive(false);

        Instantiate(previewParticlePrefab, previewTile.transform);
    }

    /// <summary>
    /// Called by TileGrid after a placement succeeds.
    /// </summary>
    public void TilePlaced()
    {
        Destroy(previewTile);
        previewTile = null;

        hand.RemoveSelected();
    }

    public void AddKey(Key.KeyType keyType)
    {
        if (keys.ContainsKey(keyType))
        {
            keys[keyType] += 1;
        }
        else
        {
            keys[keyType] = 1;
        }

        counters[(int)keyType].UpdateValue(keys[keyType]);
    }

    /// <summary>
    /// Returns false and changes nothing if the type was never collected or its count is zero;
    /// otherwise spends one key.
    /// </summary>
    public bool UseKey(Key.KeyType keyType)
    {
        if (!keys.ContainsKey(keyType))
        {
            return false;
        }

        if (keys[keyType] <= 0)
        {
            return false;
        }

        keys[keyType]--;
        counters[(int)keyType].UpdateValue(keys[keyType]);

        return true;
    }

    private void Update()
    {
        if (placeTextTime > 0f)
        {
            placeTextTime -= Time.deltaTime;
            if (placeTextTime <= 0f)
            {
                placeText.SetActive(false);
            }
        }

        // Exit
        if (endTime > 0f)
        {
            endTime -= Time.deltaTime;
            // Alpha rises as endTime falls from 1 toward 0; e.g. endTime 0.25 gives alpha 0.75.
            fadeBlack.color = new Color(0f, 0f, 0f, 1f - endTime);

            if (endTime <= 0f)
            {
                LoadNextLevel();
            }
        }
    }
}
