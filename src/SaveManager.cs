/*
 * Stores the furthest level reached as one 32-bit integer in save.dat under the persistent data
 * path. The first Awake in a run loads it, guarded by the static loaded flag. SaveLevelReached
 * updates the value and rewrites the file, but refuses to write before that load.
 */
using UnityEngine;
using System.IO;

public class SaveManager : MonoBehaviour
{
    public static int lastLevelReached = 0;

    public static string filePath;
    public static bool loaded = false;

    private void Awake()
    {
        if (!loaded)
        {
            loaded = true;
            filePath = Application.persistentDataPath + "/save.dat";

            if (File.Exists(filePath))
            {
                // An unreadable file, or one shorter than four bytes (EndOfStreamException is an
                // IOException), leaves progress at 0.
                try
                {
                    using (var reader = new BinaryReader(File.OpenRead(filePath)))
                    {
                        lastLevelReached = reader.ReadInt32();
                    }
                }
                catch (System.IO.IOException)
                {

                }
            }
        }
    }

    public static void SaveLevelReached(int level)
    {
        if (!loaded)
        {
            Debug.LogError("Save not initialized");
            return;
        }

        lastLevelReached = level;

        using (var writer = new BinaryWriter(File.OpenWrite(filePath)))
        {
            writer.Write(lastLevelReached);
        }
    }
}
