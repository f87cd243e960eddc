/*
 * Holds one shared game state object that owns the player's PlayerData and language data, and
 * moves that data to and from single-line text files under Application.persistentDataPath.
 * loadData reads the player file and then the settings file. When either file is missing, it is
 * first written from the current PlayerData values, so the read that follows finds a file. Each
 * line is produced by a PlayerData serialize method and parsed back by the matching initialize
 * method.
 */
using UnityEngine;
using System.IO;

public class GameData
{

    public bool isDebug; //調整Debug模式
    bool debug_isiPad = false; //數字要設 假的iPad position
	public bool isEveryplayEnable;

    public string APPID = "1219879009";

	static GameData self;

    public LanguageData lanData = new LanguageData();
    public PlayerData pd = new PlayerData();

    public GameData()
    {
    }

    /// <summary>
    /// Creates the shared instance on the first call. The APPID set here replaces the field's
    /// initializer value for that instance only; objects built with new keep the initializer value.
    /// </summary>
    public static GameData instance()
    {
        if (self==null)
        {
            self = new GameData();
            self.APPID = "627302872034";
        }
        return self;
    }

    public bool isiPad()
    {

        bool isiPad = false;
        // The result comes only from debug_isiPad, with no device check, so it stays false unless
        // that field is changed in code.
        if (debug_isiPad)
        {
            isiPad = true;
        }

        return isiPad;
    }
    
    public void UpdateMusicAndSound()
    {
        // Only objects tagged "Audio" are touched, and each one is expected to carry an
        // AudioSource.
        GameObject[] list = GameObject.FindGameObjectsWithTag("Audio");
        foreach(GameObject o in list)
        {
            // A mute value of 1 mutes every found source; any other value unmutes them.
            if (pd.mute == 1)
            {
                o.GetComponent<AudioSource>().mute = true;
            }
            else
            {
                o.GetComponent<AudioSource>().mute = false;
            }
        }
    }
    //save play data to pass information, included data for editor and level info
    //使用者資料
    public void loadData()
    {
        // Player data is loaded before file data. initializeWithFileData also refreshes the GameUI
        // on the Script object.
        loadPlayerData();
        loadFileData();
    }
    private void loadPlayerData()
    {
        Debug.Log("sam loadPlayerData" + Application.persistentDataPath);
        StreamReader sr = null;

        if (!File.Exists(Application.persistentDataPath + "/PlayerData.txt"))
        {
            // Writing the current values here calls serialize, which needs the Script object with
            // Main to exist.
            savePlayerData();
        }
        sr = File.OpenText(Application.persistentDataPath + "/PlayerData.txt");

        // Only the first line is read, so the whole record must stay on one line.
        string str = sr.ReadLine();
        sr.Close();
        sr.Dispose();
        pd.initialize(str);
    }
    public void savePlayerData()
    {
        StreamWriter sw;
        FileInfo t = new FileInfo(Application.persistentDataPath + "/PlayerData.txt");
        // CreateText replaces any existing file content.
        sw = t.CreateText();
        sw.WriteLine(pd.serialize());
        sw.Close();
        sw.Dispose();
    }

    private void loadFileData()
    {
        StreamReader sr = null;
        if (!File.Exists(Application.persistentDataPath + "/FileData.txt"))
        {
            saveFileData();
        }
        sr = File.OpenText(Application.persistentDataPath + "/FileData.txt");

        string str = sr.ReadLine();
        sr.Close();
        sr.Dispose();
        
        pd.initializeWithFileData(str);
    }

    public void saveFileData()
    {
        StreamWriter sw;
        FileInfo t = new FileInfo(Application.persistentDataPath + "/FileData.txt");
        sw = t.CreateText();
        sw.WriteLine(pd.serializeFileData());
        sw.Close();
        sw.Dispose();
    }

    //自訂編輯器記錄檔案路徑save
    public void SaveEditorData(string data)
    {
        StreamWriter sw;
        // The file is written under Application.dataPath/Resources, the same name that
        // LoadEditorData loads as "EditorData".
        FileInfo t = new FileInfo(Application.dataPath + "/Resources/EditorData.txt");
        sw = t.CreateText();
        sw.WriteLine(data);
        sw.Close();
        sw.Dispose();
    }

    //自訂編輯器記錄檔案路徑load
    public string LoadEditorData()
    {
        TextAsset editorData = Resources.Load("EditorData") as TextAsset;
        return editorData.text;
    }
}
