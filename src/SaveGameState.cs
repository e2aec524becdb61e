/*
 * Saves and restores a run as one XML file of path and character data in the persistent data
 * folder. SaveGame saves progress first, then serializes both singletons' snapshots through a
 * memory buffer into the file. If saving is enabled and the file exists, Start schedules LoadGame
 * for 0.1 seconds later. LoadGame deserializes the data, loads and applies it, deletes the file
 * whatever the outcome, then pauses the game. Each method that touches the file recomputes the
 * path into the shared static field.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;


public class SaveGameState : MonoBehaviour
{
    /// <summary>
    /// When false, Start skips loading, and SaveGame deletes any existing file instead of writing
    /// one.
    /// </summary>
    public bool EnableSaveState = true;
    private static string saveFilePath;

    public SaveGameState()
    {
    }

    /// <summary>
    /// Root element that XmlSerializer writes and reads; each public field becomes a child element.
    /// </summary>
    public class SaveGameStorage
    {
        public PathMasterStorage pms;
        public CharacterStorage cs;
    }

    private void Start()
    {
        if(EnableSaveState == false)
        {
            return;
        }

        Debug.Log("Checking save game exists");
        if (SaveGameStateExists())
        {
            Debug.Log("save exists...loading!");
            // Called by name with a 0.1 second delay, so loading runs after this frame's Start
            // calls rather than inside this one.
            Invoke("LoadGame", 0.1f);
        }
    }

    public static bool SaveGameStateExists()
    {
        saveFilePath = Path.Combine(Application.persistentDataPath, "savegame.txt");

        if (File.Exists(saveFilePath) == false)
        {
            Debug.Log("**************NO SAVE GAME FOUND***********");
            return false;
        }

        return true;
    }

    public static void SaveGame()
    {
        Debug.Log("Checking Saving Game!");
        // Being static, the method reads the flag from the component on the GameMaster object
        // rather than from an instance.
        if(GameMaster.SharedInstance.GetComponent<SaveGameState>().EnableSaveState == false)
        {
            ClearSaveGame();
            return;
        }

        ProgressManager.SharedInstance.Save();

        Debug.Log("Saving Game!");

        // Xml Serializer Stuff
        saveFilePath = Path.Combine(Application.persistentDataPath, "savegame.txt");

        using (MemoryStream memStream = new MemoryStream())
        {
            SerializeToStream(memStream);
            using (FileStream file = File.Create(saveFilePath))
            {
                // GetBuffer returns the whole internal array, which can be longer than the data,
                // so only Length bytes are written.
                byte[] bytes = memStream.GetBuffer();
                file.Write(bytes, 0, (int)memStream.Length);
                file.Close();
            }
        }

        Debug.Log("Done saving Game state");
    }

    public static void SerializeToStream(Stream stream)
    {
        SaveGameStorage data = new SaveGameStorage();
        data.pms = PathMaster.SharedInstance.SavePathMasterData();
        data.cs = Character.SharedInstance.SaveCharacterData();

        XmlSerializer serializer = new XmlSerializer(typeof(SaveGameStorage));
        serializer.Serialize(stream, data);
    }

    public static void DeserializeFromStream(Stream stream)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SaveGameStorage));
        SaveGameStorage data = (SaveGameStorage)serializer.Deserialize(stream);        
        
        CharacterStorage savedCharacter = data.cs;
        PathMasterStorage savedPathMasterData = data.pms;


        // Both parts are loaded before either is applied, and character data is applied after the
        // path data.
        Character.SharedInstance.LoadSavedCharacter(savedCharacter);
        PathMaster.SharedInstance.LoadPathMasterData(savedPathMasterData);
        PathMaster.SharedInstance.ApplyPathMasterData(savedPathMasterData);


        Character.SharedInstance.ApplySaveData(savedCharacter);
    }

    public void LoadGame()
    {
        saveFilePath = Path.Combine(Application.persistentDataPath, "savegame.txt");

        Debug.Log("checking file: " + saveFilePath);

        if (File.Exists(saveFilePath) == false)
        {
            return;
        }

        Debug.Log("File does exist: " + saveFilePath);

        FileStream file = File.OpenRead(saveFilePath);
        try
        {
            // If deserializing throws, the finally block still closes and deletes the file, then
            // the exception propagates and Pause below is skipped.
            DeserializeFromStream(file);
        }
        finally
        {
            file.Close();

            //Clear the Save Game File, a broken one too, so it is not tried again
            ClearSaveGame();
        }
        
        GameMaster.SharedInstance.Pause();
        
    }

    public static void ClearSaveGame()
    {
        saveFilePath = Path.Combine(Application.persistentDataPath, "savegame.txt");

        Debug.Log("deleting file: " + saveFilePath);

        // A missing file makes this a no-op.
        if (File.Exists(saveFilePath) == false)
        {
            return;
        }

        File.Delete(saveFilePath);
    }


}
