/*
 * Persists the Game and GameSettings as two JSON files under Application.persistentDataPath. In
 * Awake the cached instance survives scene loads and loads both files; a missing game file gives
 * Game.New and a missing settings file gives default settings. Any other GameManager destroys
 * itself before loading anything. Save is called on application quit and by ResetGame and
 * Game.EndMatch.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Loads, keeps and saves the game and its settings; one only, kept across scenes.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameSettings gameSettings;
    public LoadingScreen loadingScreen;
    public NotificationMenu notificationMenu;

    private const string GAME_FILE = "game.json";
    private const string SETTINGS_FILE = "settings.json";

    // References keep the parts that the car and the inventory share one object after loading.
    private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
    {
        PreserveReferencesHandling = PreserveReferencesHandling.Objects,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
    };

    private static GameManager gameManager;
    public static GameManager Instance
    {
        get
        {
            if (gameManager == null)
            {
                gameManager = FindObjectOfType<GameManager>();
            }
            return gameManager;
        }
    }

    void Awake()
    {
        // A second GameManager, as when a scene holding another one is loaded, is destroyed before
        // it can load or show the notification.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Load();
        if (!gameSettings.updateNotificationShown)
        {
            notificationMenu.Show();
        }
    }

    void Start()
    {
        loadingScreen.Hide();
    }

    void OnApplicationQuit()
    {
        Save();
    }

    private void Load()
    {
        string gamePath = Path.Combine(Application.persistentDataPath, GAME_FILE);
        string settingsPath = Path.Combine(Application.persistentDataPath, SETTINGS_FILE);
        Game.instance = File.Exists(gamePath) ? JsonConvert.DeserializeObject<Game>(File.ReadAllText(gamePath), jsonSettings) : Game.New();
        gameSettings = File.Exists(settingsPath) ? JsonConvert.DeserializeObject<GameSettings>(File.ReadAllText(settingsPath)) : new GameSettings();
        // Loading only sets the field; this pushes the saved volume to the AudioListener.
        gameSettings.AdjustVolume(gameSettings.masterVolume);
    }

    public void Save()
    {
        // Makes sure the folder exists; CreateDirectory does nothing when it is already there.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, GAME_FILE), JsonConvert.SerializeObject(Game.instance, jsonSettings));
        File.WriteAllText(Path.Combine(Application.persistentDataPath, SETTINGS_FILE), JsonConvert.SerializeObject(gameSettings));
        Debug.Log("Game saved.");
    }

    public static void ResetGame()
    {
        // Replaces the in-memory game and overwrites the saved file at once.
        Game.instance = Game.New();
        Instance.Save();
        Debug.Log("Game reset.");
    }
}
