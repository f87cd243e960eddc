/*
 * Holds the player's progress and settings and converts them to and from two single-line text
 * formats. serialize builds an eight-field record split by '^', taking the level save string and
 * the tips pool from the Main component on the Script object. initialize reads that record back by
 * field position. A separate comma pair holds the language type and the mute flag.
 */
using UnityEngine;
using System.Collections.Generic;


public class PlayerData  {

    public int tips=4;  //tip有4個
    public int level;   
    public string data;
    public int AD=1;
    public int firstHint= 1;

    //TIPS紀錄
    public List<string> pdTipsPool;

    public int lanType=7;  //設2是預設英文,7是預設繁體

    //時裝
    public int skinID;
    public List<int> skinlock;

    public int mute;    //靜音


    public PlayerData()
    {
    }

    public string serialize()
    {
        string data;
        if (GameObject.Find("Script").GetComponent<Main>().mode == Main.PlayMode.Level)
        {
            data = GameObject.Find("Script").GetComponent<Main>().GetSaveData();
            // When Main reports "default,0,0,0", the previously stored data string is kept
            // instead.
            if (data == "default,0,0,0")
            {
                data = this.data;
            }
        }
        else
        {
            data = this.data;
        }
        this.data = data;
        string pool=string.Empty;
        // The pool is read from Main's EM on every save, and it replaces the list held here.
        pdTipsPool = GameObject.Find("Script").GetComponent<Main>().EM.tipsPool;
        if (pdTipsPool != null)
        {
            foreach (string s in pdTipsPool)
            {
                pool=pool+s+",";
            }
            // For example, "a,b," becomes "a,b". A null pool leaves the field empty.
            pool=pool.TrimEnd(new char[]{','});
        }
        string lockdata=string.Empty;
        // With no stored list, four skins are made with only the first unlocked, which serializes
        // as "0,1,1,1".
        if(skinlock==null){
            skinlock = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                if (i == 0)
                {
                    skinlock.Add(0);    //第一個默認hero是開的，其他都是鎖住
                }
                else
                {
                    skinlock.Add(1);
                }
            }
        }
        foreach(int d in skinlock){
			lockdata=lockdata+d.ToString()+",";
		}
		lockdata=lockdata.TrimEnd(new char[]{','});
        // The field order must match the indexes used in initialize: tips, level, AD, data, pool,
        // firstHint, skinID, lockdata.
        return tips.ToString() + "^" + level.ToString() + "^" + AD.ToString() + "^" + data + "^"+ pool+"^" + firstHint.ToString() + "^" + skinID.ToString()+"^" + lockdata;
    }

    public void initialize(string str)
    {
        string[] arr = str.Split(new char[] { '^' });

        tips = int.Parse(arr[0]);
        level = int.Parse(arr[1]);
        AD = int.Parse(arr[2]);
        data = arr[3];
        pdTipsPool = new List<string>();
        string allStr=arr[4];
        // An empty pool field splits into one empty string, so the list then holds a single ""
        // entry.
        string[] tipList=allStr.Split(',');
        for(int i=0;i<tipList.Length;i++){
            pdTipsPool.Add(tipList[i]);
        }
        firstHint = int.Parse(arr[5]);
        skinID = int.Parse(arr[6]);
        string lockdata=arr[7];
        string[] lockList=lockdata.Split(',');
        skinlock=new List<int>();
        // Exactly four lock values are parsed, so a record with fewer entries throws here.
        for(int i=0;i<4;i++){
            skinlock.Add(int.Parse(lockList[i]));
        }
    }

    //文件 save/load
    public string serializeFileData()
    {
        return lanType.ToString()+","+mute.ToString();
    }
    public void initializeWithFileData(string str)
    {
        string[] arr = str.Split(new char[] { ',' });
        lanType = int.Parse(arr[0]);
        // For example, "7" sets only lanType and leaves mute unchanged, while "7,1" also sets mute
        // to 1.
        if(arr.Length>1)
        mute = int.Parse(arr[1]);       //解決向前相容問題，記錄檔原本沒有存音量，但玩家卻要玩新版，old plaer file will crash,因此找不到原本鍵{音樂,100}的值
        GameObject.Find("Script").GetComponent<GameUI>().UpdateMusicUI();
    }
}
