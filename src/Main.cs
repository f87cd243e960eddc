using UnityEngine;
using System.Collections.Generic;


//遊戲主控: 建立棋盤、點選交換、檢查、提示、存檔
public class Main : MonoBehaviour {

	// Endless is the menu's name for level play; both are one value.
	public enum PlayMode
	{
		None,
		Level,
		Endless = Level,
		Advert,
		Time,
	};
	public PlayMode mode;
	public bool isGameStart;

	// The numbers' run length and how often a digit may repeat (EquationManager's generator).
	public static int Straight = 4;
	public static int MaxSameNumber = 3;

	public GameObject EqualVisual_Ins; //運算單位
	public GameObject Fly_Ins; //提示飛行

	// On this object; usable before any Awake.
	public EquationManager EM
	{
		get { return GetComponent<EquationManager>(); }
	}

	// The units of the board now played, in ID order.
	public List<EqualVisual> units = new List<EqualVisual>();

	// The picked element: its unit and slot.
	private EqualVisual pickUnit;
	private int pickSlot;

	// Set when this board is solved, so it finishes once; a new board clears it.
	private bool finished;

	const string NoBoard = "default,0,0,0";

	void Update()
	{
		if (!isGameStart || (mode != PlayMode.Level && mode != PlayMode.Time) || !Input.GetMouseButtonDown(0))
		{
			return;
		}
		Vector2 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		// The nearest element within 0.8; linked slots have none.
		EqualVisual unit = null;
		int slot = 0;
		float best = 0.8f;
		foreach (EqualVisual ev in units)
		{
			EqualData d = ev.GetData();
			for (int i = 0; i < d.Length; i++)
			{
				if (d.ElementsData[i].ElementsValue < 0)
					continue;
				float dist = Vector2.Distance(p, ev.GetElementXY(i));
				if (dist < best)
				{
					best = dist;
					unit = ev;
					slot = i;
				}
			}
		}

		if (unit == null || (unit == pickUnit && slot == pickSlot))
		{
			Drop();
			return;
		}
		if (GameData.instance().pd.level == 0)
		{
			GetComponent<GameUI>().NewbieChoose(unit.transform.Find("ElementSp" + slot).gameObject);
		}
		if (pickUnit == null)
		{
			pickUnit = unit;
			pickSlot = slot;
			pickUnit.transform.Find("ElementSp" + pickSlot).GetComponent<NumberLayout>().SetScale(1.3f);
			return;
		}
		ExchangeWithCoupleID(pickUnit.GetData().ID, pickSlot, unit.GetData().ID, slot);
	}

	// Lets go of the picked element: back to its laid-out size.
	void Drop()
	{
		if (pickUnit != null)
		{
			EqualElementsData e = pickUnit.GetData().ElementsData[pickSlot];
			bool hinted = EM.tipsPool.Contains(e.ParentID.ToString() + e.Index.ToString());
			pickUnit.transform.Find("ElementSp" + pickSlot).GetComponent<NumberLayout>().SetScale(hinted ? 1.2f : 1f);
		}
		pickUnit = null;
	}

	EqualVisual Unit(int id)
	{
		foreach (EqualVisual ev in units)
		{
			if (ev.GetData().ID == id)
				return ev;
		}
		return null;
	}

	//交換兩個元素
	public void ExchangeWithCoupleID(int parentID, int index, int id, int i)
	{
		// Any swap lets go of the pick.
		Drop();
		EqualVisual a = Unit(parentID);
		EqualVisual b = Unit(id);
		EqualElementsData e = a.GetData().ElementsData[index];
		a.GetData().ElementsData[index] = b.GetData().ElementsData[i];
		b.GetData().ElementsData[i] = e;

		// The sprites go with their elements, so a hint's marker stays on the element it marks.
		Transform ta = a.transform.Find("ElementSp" + index);
		Transform tb = b.transform.Find("ElementSp" + i);
		ta.parent = b.transform;
		ta.name = "ElementSp" + i;
		tb.parent = a.transform;
		tb.name = "ElementSp" + index;

		// Linked units change with their nodes, so all are laid out again.
		foreach (EqualVisual ev in units)
		{
			ev.Layout();
		}
		CheckBoard();
	}

	// Every unit balanced.
	public bool Solved()
	{
		foreach (EqualVisual ev in units)
		{
			if (!ev.GetData().isEqual())
				return false;
		}
		return true;
	}

	// All balanced: play stops and the units pose.
	void CheckBoard()
	{
		if (finished || !Solved())
			return;
		finished = true;
		isGameStart = false;
		Drop();
		foreach (EqualVisual ev in units)
		{
			ev.ShowPose();
		}
		if (mode == PlayMode.Level)
		{
			GetComponent<GameUI>().ShowNextBtn();
		}
		else if (mode == PlayMode.Time)
		{
			GetComponent<TimeMode>().AddLevel();
			BuildTimeModeLevel(true);
		}
	}

	//繼續玩家進度
	public void GoOnPlayerData()
	{
		PlayerData pd = GameData.instance().pd;
		// A copy: after a save pd.pdTipsPool is EM.tipsPool itself.
		List<string> shown = new List<string>(pd.pdTipsPool);

		if (!string.IsNullOrEmpty(pd.data) && pd.data != NoBoard)
		{
			BuildBoard(pd.data);
			EM.CountTips();
			foreach (string key in shown)
			{
				// An empty pool was saved as one empty entry.
				if (key == "")
					continue;
				EM.tipsPool.Add(key);
				EM.hidePool.Remove(key);
			}
			foreach (EqualVisual ev in units)
			{
				// Drops the check sounds of the first layout; this one shows the markers.
				ev.CancelInvoke();
				ev.Layout();
			}
		}
		else
		{
			BuildLevel(pd.level);
		}

		isGameStart = true;
		// A board saved while its Next button showed is solved already.
		CheckBoard();
		if (pd.level == 0 && !finished)
		{
			Newbie();
		}
	}

	// The tutorial: the finger points at a misplaced element, then at the one on its home.
	void Newbie()
	{
		GameUI ui = GetComponent<GameUI>();
		ui.newbieGO.Clear();
		ui.pos.Clear();
		foreach (EqualVisual ev in units)
		{
			EqualData d = ev.GetData();
			for (int i = 0; i < d.Length; i++)
			{
				EqualElementsData e = d.ElementsData[i];
				if (ui.newbieGO.Count == 0 && e.ElementsValue >= 0 && (e.ParentID != d.ID || e.Index != i))
				{
					EqualVisual home = Unit(e.ParentID);
					ui.newbieGO.Add(ev.transform.Find("ElementSp" + i).gameObject);
					ui.pos.Add(ev.GetElementXY(i));
					ui.newbieGO.Add(home.transform.Find("ElementSp" + e.Index).gameObject);
					ui.pos.Add(home.GetElementXY(e.Index));
				}
			}
		}
		ui.ShowNewbie();
	}

	// Line n of the levels; past the last line they go on from line 1 (line 0 is the tutorial).
	string LevelLine(int level)
	{
		List<string> lines = new List<string>();
		foreach (string s in GameData.instance().LoadEditorData().Split('\n'))
		{
			if (s.Trim() != "")
				lines.Add(s.Trim());
		}
		if (level < lines.Count)
			return lines[level];
		return lines[(level - 1) % (lines.Count - 1) + 1];
	}

	// The units of a board string under EV_Stage, each with its data.
	void BuildBoard(string board)
	{
		EM.ClearPool();
		// A new list, not Clear: the player data may hold the old one until its next save.
		EM.tipsPool = new List<string>();
		units = new List<EqualVisual>();
		pickUnit = null;
		finished = false;

		Transform stage = GameObject.Find("EV_Stage").transform;
		foreach (string str in board.Split('$'))
		{
			EqualData data = EM.Register(str.Split('#')[0]);

			GameObject go = (GameObject)Instantiate(EqualVisual_Ins);
			go.name = "EqualVisual" + data.ID;
			go.transform.parent = stage;
			EqualVisual ev = go.GetComponent<EqualVisual>();
			ev.Initialize(str);
			// Cells of 0.8, (0..9, 0..11) centred on the stage.
			go.transform.localPosition = new Vector3((ev.Point.x - 4.5f) * 0.8f, (ev.Point.y - 5.5f) * 0.8f, 0);
			ev.SetData(data);
			units.Add(ev);
		}
	}

	// The level's layout, its numbers, then the scramble (StageSet.StartMessup).
	void BuildLevel(int level)
	{
		BuildBoard(LevelLine(level));
		EM.GenerateNumberWithStraight();
	}

	//計時模式
	public void BuildTimeModeLevel(bool next)
	{
		if (next)
		{
			CleanBoard();
		}
		int level = GetComponent<TimeMode>().level;
		BuildBoard(LevelLine(level));
		// One target pair; from level 4 on, decoy pairs of the same sum too.
		if (!EM.GenerateNumberWithMessup(1, level > 3 ? 1 : 0))
		{
			EM.GenerateNumberWithStraight();
		}
		isGameStart = true;
	}

	//提示
	public bool Showtips()
	{
		List<string> keys = EM.GenerateTips();
		foreach (string key in keys)
		{
			// The element whose home the key names flies a hint from the button.
			foreach (EqualVisual ev in units)
			{
				EqualData d = ev.GetData();
				for (int i = 0; i < d.Length; i++)
				{
					EqualElementsData e = d.ElementsData[i];
					if (e.ElementsValue >= 0 && e.ParentID.ToString() + e.Index.ToString() == key)
					{
						Vector2 p = ev.GetElementXY(i);
						GameObject fly = (GameObject)Instantiate(Fly_Ins);
						fly.transform.position = GetComponent<GameUI>().TipBtn.transform.position;
						// z carries the home unit's palette index.
						fly.GetComponent<Fly>().SetPosition(new Vector3(p.x, p.y, e.ParentID), key);
					}
				}
			}
		}
		return keys.Count > 0;
	}

	//開花
	public void ShowFlower()
	{
		foreach (EqualVisual ev in units)
		{
			ev.ShowFlower();
		}
	}

	//下一關
	public void NextLevel()
	{
		PlayerData pd = GameData.instance().pd;
		pd.level++;
		// The solved units bloom on and destroy themselves; they are no longer the board.
		units = new List<EqualVisual>();
		pd.data = NoBoard;
		GameData.instance().savePlayerData();
	}

	// The new level's board, while the level bar leaves.
	public void Middle()
	{
		BuildLevel(GameData.instance().pd.level);
	}

	public void CleanBoard()
	{
		foreach (EqualVisual ev in units)
		{
			Destroy(ev.gameObject);
		}
		units = new List<EqualVisual>();
		pickUnit = null;
		// The shown hints stay saved until a new board is built.
		EM.ClearPool();
	}

	// The board string, or "no progress".
	public string GetSaveData()
	{
		if (units.Count == 0)
			return NoBoard;
		string[] list = new string[units.Count];
		for (int i = 0; i < units.Count; i++)
		{
			list[i] = units[i].Serialize();
		}
		return string.Join("$", list);
	}
}
