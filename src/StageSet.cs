using UnityEngine;
using System.Collections.Generic;


//舞台: 配色、打亂、提示、換膚
public class StageSet : MonoBehaviour {

	// The four skins' palettes: 0-6 the units' colours, 7 the background.
	public Color[] HarmonyColor_1 = {
		new Color(0.95f, 0.42f, 0.45f, 1), new Color(0.98f, 0.65f, 0.3f, 1), new Color(0.96f, 0.8f, 0.28f, 1), new Color(0.45f, 0.8f, 0.5f, 1),
		new Color(0.3f, 0.72f, 0.85f, 1), new Color(0.45f, 0.52f, 0.9f, 1), new Color(0.72f, 0.48f, 0.88f, 1), new Color(0.97f, 0.96f, 0.94f, 1) };
	public Color[] HarmonyColor_2 = {
		new Color(0.2f, 0.6f, 0.86f, 1), new Color(0.16f, 0.74f, 0.74f, 1), new Color(0.36f, 0.8f, 0.62f, 1), new Color(0.55f, 0.45f, 0.85f, 1),
		new Color(0.93f, 0.55f, 0.4f, 1), new Color(0.95f, 0.75f, 0.35f, 1), new Color(0.85f, 0.4f, 0.6f, 1), new Color(0.93f, 0.96f, 0.98f, 1) };
	public Color[] HarmonyColor_3 = {
		new Color(0.45f, 0.7f, 0.45f, 1), new Color(0.62f, 0.78f, 0.4f, 1), new Color(0.3f, 0.62f, 0.58f, 1), new Color(0.85f, 0.62f, 0.55f, 1),
		new Color(0.75f, 0.55f, 0.75f, 1), new Color(0.92f, 0.72f, 0.45f, 1), new Color(0.55f, 0.68f, 0.82f, 1), new Color(0.95f, 0.97f, 0.93f, 1) };
	public Color[] HarmonyColor_4 = {
		new Color(0.9f, 0.35f, 0.48f, 1), new Color(0.95f, 0.55f, 0.62f, 1), new Color(0.8f, 0.3f, 0.4f, 1), new Color(0.98f, 0.68f, 0.55f, 1),
		new Color(0.7f, 0.42f, 0.65f, 1), new Color(0.88f, 0.5f, 0.75f, 1), new Color(0.6f, 0.35f, 0.55f, 1), new Color(0.99f, 0.94f, 0.95f, 1) };

	void Start()
	{
		// The remembered skin's background, before any board lays it out.
		Camera.main.backgroundColor = Palette()[7];
	}

	Color[] Palette()
	{
		switch (GameData.instance().pd.skinID)
		{
			case 1:
				return HarmonyColor_2;
			case 2:
				return HarmonyColor_3;
			case 3:
				return HarmonyColor_4;
		}
		return HarmonyColor_1;
	}

	Main main
	{
		get { return GameObject.Find("Script").GetComponent<Main>(); }
	}

	//打亂
	public void StartMessup()
	{
		List<EqualVisual> units = main.units;
		EquationManager EM = main.EM;

		// Every element's slot; linked slots (-1) have no element of their own.
		List<EqualData> datas = new List<EqualData>();
		List<int> slots = new List<int>();
		foreach (EqualVisual ev in units)
		{
			EqualData d = ev.GetData();
			for (int i = 0; i < d.Length; i++)
			{
				if (d.ElementsData[i].ElementsValue != -1)
				{
					datas.Add(d);
					slots.Add(i);
				}
			}
		}

		do
		{
			// Every element home first, so a redo starts from the solved board again.
			List<EqualElementsData> all = new List<EqualElementsData>();
			for (int k = 0; k < slots.Count; k++)
			{
				all.Add(datas[k].ElementsData[slots[k]]);
			}
			foreach (EqualElementsData e in all)
			{
				EM.GetDataByID(e.ParentID).ElementsData[e.Index] = e;
			}

			// One swap between two units per unit after the first.
			for (int n = 1; n < units.Count; n++)
			{
				int a = Random.Range(0, slots.Count);
				int b = Random.Range(0, slots.Count);
				while (datas[b] == datas[a])
				{
					b = Random.Range(0, slots.Count);
				}
				EqualElementsData t = datas[a].ElementsData[slots[a]];
				datas[a].ElementsData[slots[a]] = datas[b].ElementsData[slots[b]];
				datas[b].ElementsData[slots[b]] = t;
			}
		}
		while (main.Solved());

		foreach (EqualVisual ev in units)
		{
			// Drops the check sounds the all-zero first layout left pending.
			ev.CancelInvoke();
			ev.Layout();
		}
		EM.CountTips();
	}

	//提示
	public void ShowTips(string id_index)
	{
		foreach (EqualVisual ev in main.units)
		{
			ev.ShowTips(id_index);
			// Sent home once; a later unit would find it again on its home.
			if (main.EM.tipsPool.Contains(id_index))
				break;
		}
	}

	//換膚
	public void ChangeSkin(int id)
	{
		GameData.instance().pd.skinID = id;
		Camera.main.backgroundColor = Palette()[7];
		foreach (EqualVisual ev in main.units)
		{
			ev.ChangeSkin();
		}
		GameData.instance().savePlayerData();
	}
}
