/*
 * Downloads the JSON at url in a coroutine, which must be run with StartCoroutine. On success it
 * replaces js with the parsed JSON_Status; on error it only logs, and js keeps its current values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Transfer : MonoBehaviour {
    public string url = "http://config.example/adinfo.json";
    public JSON_Status js = new JSON_Status();
    public IEnumerator LoadJSON() {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.Log(www.error);
        } else {
            js =  JsonUtility.FromJson<JSON_Status>(www.text);
        }
    }
}

public class JSON_Status{
    public string banner_on = string.Empty; 
    public string t_on = string.Empty;
    public int rate = 5;
}
