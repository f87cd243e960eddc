/*
 * Generates the digit values for a pool of addition equations and hands out hint keys. Equations
 * enter the pool through GenerateEquation, or through Register, which parses the text written by
 * EqualData.Serialize. An element holding -1 is linked: it reads, writes and counts through
 * element NodeDataIndex of its Node equation. ClearPool must run first, since it is the only place
 * the pool list is created. GenerateNumberWithMessup or GenerateNumberWithStraight then fills the
 * unlinked elements and asks the EV_Stage StageSet to start its messup, while CountTips followed
 * by GenerateTips yields hidden element keys one at a time.
 */
using UnityEngine;
using System.Collections.Generic; 

public class EquationManager : MonoBehaviour 
{
	/// <summary>
	/// ID given to the next equation from GenerateEquation; reset by ClearPool and also bumped by
	/// Register, which keeps the ID parsed from its string.
	/// </summary>
	int equalID;
	List<EqualData> pool;

	/// <summary>
	/// Hint keys tried first, in list order, when the player data level is 2; this class never
	/// fills it.
	/// </summary>
	public List<string> level2Pool = new List<string>();

	public List<string> tipsPool = new List<string>();
	/// <summary>
	/// Keys of elements not yet shown as hints, each the element's ParentID followed directly by
	/// its Index, e.g. parent 3 index 1 gives "31".
	/// </summary>
	public List<string> hidePool = new List<string>();
	
	/// <summary>
	/// Count of unlinked elements, set by CountElementsNumber; minus elementsPlaced it gives the
	/// slots still open, which scale the odds in both generators.
	/// </summary>
	public int elementsNum;
	int elementsPlaced;
	int range;

	/// <summary>
	/// Every value handed out by the straight generator, counted to cap how often one digit
	/// repeats.
	/// </summary>
	private List<int> BigBowl = new List<int>();
	/// <summary>
	/// Distinct scattered digits, kept sorted so runs of consecutive digits can be found.
	/// </summary>
	private List<int> ScatterBowl = new List<int>();
	/// <summary>
	/// Nonzero run digits already used, returned to ValidBowl once the run is spent.
	/// </summary>
	private List<int> BackupBowl = new List<int>();
	/// <summary>
	/// Digits of the intended run that still have to be placed.
	/// </summary>
	private List<int> LinkBowl = new List<int>();

	/// <summary>
	/// Digits 0 to 9 still allowed as scattered values.
	/// </summary>
	private List<int> ValidBowl = new List<int>();
	/// <summary>
	/// Digits next to the run, taken out of ValidBowl so scattered values do not lengthen it.
	/// </summary>
	private List<int> InvalidBowl = new List<int>();


	public EquationManager()
	{

	}

	/// <summary>
	/// Counts unlinked elements (those not holding -1) across the pool and restarts elementsPlaced;
	/// both generators call it before placing anything.
	/// </summary>
	void CountElementsNumber()
	{
		elementsNum = 0;
		elementsPlaced = 0;
		
		for(int i = 0; i < pool.Count; i++)
		{
			EqualData data = pool[i];
			for(int j = 0; j < data.Length; j++)
			{
				if(data.ElementsData[j].ElementsValue != -1)
					elementsNum++;
			}
		}
	}
	
	// get equations of length two
	public List<EqualData> GetLengthTwoEqual()
	{
		// A new list is returned, so callers may remove from it without touching the pool.
		List<EqualData> tempPool = new List<EqualData>();
		foreach(EqualData data in pool) 
		{
			if(data.Length==2) 
			{
				tempPool.Add(data);
			}
		}
		return tempPool;	
	}
	
	// count equation hint
	public void CountTips()
	{
		// tipsPool is cleared but not filled here; only hidePool receives the keys of unlinked
		// elements.
		tipsPool.Clear ();
		hidePool.Clear();

		foreach (EqualData data in pool) 
		{
			for(int i = 0; i < data.Length; i++)
			{
				if(data.ElementsData[i].ElementsValue!=-1)
				{
					hidePool.Add(data.ElementsData[i].ParentID.ToString()+data.ElementsData[i].Index.ToString());
				}
			}
		}
	}
	
	// generate tips
	public List<string> GenerateTips()
	{
		List<string> showingTips = new List<string>();
		
		if(hidePool.Count == 0)
		{
			return showingTips;
		}
		
		// At level 2 the first level2Pool key still hidden wins and is returned alone; if none is
		// hidden, a random key is picked below.
		if(GameData.instance().pd.level == 2)
		{
			foreach(string id_index in level2Pool)
			{
				if(hidePool.Contains(id_index))
				{
					hidePool.Remove(id_index);
					showingTips.Add(id_index);
					return showingTips;
				}
			}
		}
		
		
		// Runs once, so each call reveals at most one key, and that key leaves hidePool so it is
		// not offered again.
		for (int i = 0; i < 1; i++) 
		{
			if(hidePool.Count > 0)
			{
				int j = Random.Range (0, hidePool.Count);
				string id_index = hidePool[j];
				hidePool.Remove(id_index);
				showingTips.Add(id_index);
			}
		}
		return showingTips;
	}
	
	// pool size
	public int GetPoolCount()
	{
		return pool.Count;
	}

	// clear pool
	public void ClearPool()
	{
		// The pool is created here on first use; Register, GenerateEquation and the generators
		// need this to have run.
		if (pool == null) 
		{
			pool = new List<EqualData>();
		}
		pool.Clear();
		equalID = 0;

		hidePool.Clear();
	}
	
	// delete equation data
	public void DeleteDataWithID(int id)
	{
		foreach(EqualData data in pool)
		{
			if(data.ID == id)
			{
				// The break is needed: removing from a list inside its foreach would make the next
				// step of the loop throw.
				pool.Remove(data);
				break;
			}
		}
	}

	// created by string
	public EqualData Register(string strdata)
	{
		EqualData newData = new EqualData();
		
		// Initialize reports the node equation's ID, or -1 when the string holds null.
		int nodeDataID = -1;
		newData.Initialize (strdata, out nodeDataID);

		if (nodeDataID != -1) 
		{
			// The node is looked up among equations already in the pool, so a node must be
			// registered before equations linking to it; otherwise Node stays null.
			newData.Node = GetDataByID(nodeDataID);
		}
		
		pool.Add(newData);
		equalID++;

		return newData;
	}
	
	// get equation data by id
	public EqualData GetDataByID(int id)
	{
		// Linear scan returning the first equation with that ID, or null.
		for(int i = 0; i < pool.Count; i++)
		{
			if(id == pool[i].ID)
			{
				return pool[i];
			}
		}
		return null;
	}
	
	
	// generate numbers with decoy pairs
	public bool GenerateNumberWithMessup(int messupNum, int messupLevel)
	{
		CountElementsNumber();

		// IDs are renumbered to pool positions and every unlinked value zeroed, so a zero below
		// means not yet assigned; linked slots keep -1.
		for(int i = 0; i<pool.Count; i++)
		{
			EqualData data = pool[i];
			
			data.Value = 0;
			data.ID = i;

			for(int j = 0; j < data.Length; j++)
			{
				data.ElementsData[j].ParentID = i;
				data.ElementsData[j].Index = j;

				if(data.ElementsData[j].ElementsValue != -1)
				{
					data.ElementsData[j].ElementsValue = 0;
				}
			}	
		}

		List<int> messupUnits = new List<int>();
		
		List<EqualMessupData> messUpEquations = new List<EqualMessupData>();

		List<int> solveIDs = new List<int>();
		List<int> solveValues = new List<int>();
		
		// Builds messupNum target pairs. Random.Range on ints excludes the maximum, so the target
		// is 7 to 11 above level 1 and 5 to 13 otherwise.
		for(int i = 0; i < messupNum; i++)
		{
			EqualMessupData messUpData = new EqualMessupData();

			messUpData.length = 2;
			
			// 7<= E < 12
			if(messupLevel > 1)
				messUpData.value = Random.Range(7,12);
			else
				messUpData.value = Random.Range(5,14);


			// The first addend lies in [max(1, value-9), min(9, value-1)); for value 13 that is 4
			// to 8, giving 4+9 up to 8+5, so both addends stay single digits.
			int elementA = Random.Range(System.Math.Max(1,messUpData.value - 9), System.Math.Min(9, messUpData.value-1));
			
			messUpData.elementsArr = new int[messUpData.length];
			messUpData.elementsArr[0] = elementA;
			messUpData.elementsArr[1] = messUpData.value - elementA;

			messUpEquations.Add(messUpData); 
			solveValues.Add(messUpData.value);


			// Each level adds one decoy pair summing to the same value, using a first element
			// unused by the real pair and by earlier decoys. Once no such element is left in
			// range, this target gets no more decoys.
			for(int j = 0; j < messupLevel; j++)
			{
				// free only checks that a fresh first element exists, which guarantees the
				// rejection loop below ends.
				List<int> free = new List<int>();
				for(int k = System.Math.Max(1,messUpData.value - 9); k < System.Math.Min(9, messUpData.value-1); k++)
				{
					if(k != messUpData.elementsArr[0] && k != messUpData.elementsArr[1] && !messupUnits.Contains(k))
						free.Add(k);
				}
				if(free.Count == 0)
					break;

				int element = Random.Range(System.Math.Max(1,messUpData.value - 9), System.Math.Min(9, messUpData.value-1));
				
				while(element == messUpData.elementsArr[0]
				      || element == messUpData.elementsArr[1]
				      || messupUnits.Contains(element))
				{
					element = Random.Range(System.Math.Max(1,messUpData.value - 9), System.Math.Min(9, messUpData.value-1));
				}
				
				// Both halves of a decoy go into messupUnits, e.g. target 10 with real pair 3+7
				// may add 4 and 6.
				messupUnits.Add(element);
				messupUnits.Add(messUpData.value - element);
			}
		}

		List<EqualData> equationPool = GetLengthTwoEqual();

		for(int i = 0; i<messupNum; i++)
		{
			EqualMessupData messUpData = messUpEquations[i];
			if(equationPool.Count == 0)
				return false;

			bool isSolve = true;

			while(isSolve)
			{
				// Equations are drawn at random and discarded whether or not they fit; a fit needs
				// both resolved values still zero, which also rejects one whose linked node slot
				// already got a value.
				EqualData data = equationPool[Random.Range(0, equationPool.Count)];
				int zeroCount = 0;
				for(int j = 0; j < data.Length; j++)
				{
					int val = data.GetValueByElementIndex(j);
					if(val == 0)
						zeroCount++;
				}
				
				equationPool.Remove(data);
				
				if(zeroCount == 2)
				{
					solveIDs.Add(data.ID);
					data.Value = messUpData.value;
					data.Length = messUpData.length;

					// The pair's slots count as placed, which shrinks the open-slot count used for
					// the decoy odds below.
					elementsPlaced = elementsPlaced+data.Length;
					
					for(int j = 0; j < messUpData.length; j++)
					{
						// A linked slot gets its value through a copy of the node's element
						// written back with SetElementsDataByIndex, so the addend also appears in
						// the node equation.
						if(data.ElementsData[j].ElementsValue == -1)
						{
							EqualElementsData elementData = data.GetElementsDataByIndex(j);
							elementData.ElementsValue = messUpData.elementsArr[j];
							data.SetElementsDataByIndex(j, elementData);
							
						}
						else
						{
							data.ElementsData[j].ElementsValue = messUpData.elementsArr[j];
						}
					}
					isSolve = false;
				}
				else if(equationPool.Count == 0)
				{
					return false;
				}
			}
		}
		
		for(int i = 0; i<pool.Count; i++)
		{
			// for unsolved equations
			EqualData data = pool[i];
			if(!solveIDs.Contains(data.ID))
			{
				data.Value = 0;

				for(int j = 0; j < data.Length; j++)
				{
					if(data.ElementsData[j].ElementsValue == 0)
					{
						// Chance of using a decoy is decoys left over slots left, e.g. 4 decoys
						// and 8 open slots give 0.5; as slots run out the rate climbs, pushing
						// leftover decoys into the final slots.
						float rate = (float)messupUnits.Count/(elementsNum-elementsPlaced);
						if(Random.value < rate)
						{
							int index = Random.Range(0, messupUnits.Count);
							data.ElementsData[j].ElementsValue = messupUnits[index];
							messupUnits.RemoveAt(index);
						}
						else
						{
							// Random digit 1 to 9, redrawn while the running sum would equal any
							// target value.
							int value = Random.Range(1,10);
							int v = data.Value + value;
							while(solveValues.Contains(v))
							{
								value = Random.Range (1, 10);
								v = data.Value + value;
							}

							data.ElementsData[j].ElementsValue = value;
						}
						elementsPlaced++;
					}
					// Linked slots add their node's value, so Value ends as the resolved sum.
					data.Value += data.GetValueByElementIndex(j);
				}
			}
		}
		
		MessUpNumber();	
		return true;
	}
	
	/// <summary>
	/// Finds the EV_Stage object by name on each call and starts its StageSet messup.
	/// </summary>
	void MessUpNumber()
	{
		GameObject.Find("EV_Stage").GetComponent<StageSet>().StartMessup();
	}
	
	public void GenerateNumberWithStraight()
	{
		CountElementsNumber();
		
		BigBowl.Clear();
		ScatterBowl.Clear();
		LinkBowl.Clear();
		InvalidBowl.Clear();
		
		ValidBowl.Clear();
		
		BackupBowl.Clear();
		
		for(int i = 0; i < 10; i ++)
		{
			ValidBowl.Add(i);	
		}
		
		// range is the run length, taken from Main.Straight.
		range = Main.Straight;
		
		bool can = true;
		int startNum = 0;
		int mode = 0;
		// Redraws a start digit 1 to 9 and a direction until the digit just past the run's end
		// lies in 1..9; e.g. range 3, start 4, upward: 4+3=7 passes.
		while(can)
		{
			startNum = Random.Range(1, 10);
			if(Random.value > 0.5F)
			{
				mode = 1;
			}
			else
			{
				mode = -1;
			}
			
			if(startNum + (range*mode) < 10 && startNum + (range*mode) > 0)
			{
				can = false;
			}
		}
		
		// The run digits, 4, 5 and 6 in that example, move from ValidBowl to LinkBowl.
		for(int i = 0; i < range; i++)
		{
			int k = startNum + (i*mode);
			ValidBowl.Remove(k);
			LinkBowl.Add(k);
		}
		
		// The digits just before and after the run, 3 and 7 in that example, are barred from
		// scattering so the run cannot grow by chance.
		int v = startNum + (-1*mode);
		if(v > 0)
		{
			ValidBowl.Remove(v);
			InvalidBowl.Add(v);
		}
		
		int v2 = startNum + (range*mode);
		if(v2 < 10)
		{
			ValidBowl.Remove(v2);
			InvalidBowl.Add(v2);
		}
		
		// produce equation data value
		for(int i = 0; i<pool.Count; i++)
		{
			EqualData data = pool[i];
			RandomElementsDataValue(data);
		}
		
		MessUpNumber();
	}
	
	void RandomElementsDataValue(EqualData data)
	{
		data.Value = 0;
		
		for(int i = 0; i < data.Length; i++)
		{
			int value = 0;
			
			// Only unlinked slots draw a value; once a digit has been handed out
			// Main.MaxSameNumber times it leaves ValidBowl.
			if(data.ElementsData[i].ElementsValue != -1)
			{
				value = RandomStraightAndScatter();
				
				elementsPlaced++;
				data.ElementsData[i].ElementsValue = value;
				
				BigBowl.Add(value);
				
				int c = 0;
				
				foreach(int j in BigBowl)
				{
					if(value == j)
					{
						c++;
					}
				}
				
				if(c>=Main.MaxSameNumber)
				{
					ValidBowl.Remove(value);
				}
			}
			else
			{
				value = data.GetValueByElementIndex(i);
			}
			
			// ParentID follows the equation's current ID, unlike the messup path, which renumbers
			// IDs first.
			data.ElementsData[i].ParentID = data.ID;
			data.ElementsData[i].Index = i;
			
			data.Value += value;
		}
	}
	
	int RandomStraightAndScatter()
	{		
		// The odds of a run digit are run digits left over slots left, e.g. 2 of 10 gives 0.2;
		// once LinkBowl.Count reaches the open slots the rate is at least 1 and a run digit is
		// chosen every time.
		float rate = (float)LinkBowl.Count/(elementsNum-elementsPlaced);
		
		if(ValidBowl.Count > 0 && Random.value > rate)
		{
			int validIndex = Random.Range(0, ValidBowl.Count);
			int value = ValidBowl[validIndex];
			
			// Each digit once, so a repeat cannot break a run in the scan below.
			if(!ScatterBowl.Contains(value))
				ScatterBowl.Add(value);
			ScatterBowl.Sort();
			
			// Zero is scattered at most once.
			if(value == 0)
			{
				ValidBowl.Remove(0);
			}
			
			// Finds runs one shorter than range among scattered digits and bars the digit on each
			// side, so a full-length run can only come from LinkBowl.
			int checkStraightRange = range - 1;

			// Example with range 4: ScatterBowl {2,3,4} has two gaps of 1 ending at index 2, so
			// z+1 is 3 and digits 5 and 1 leave ValidBowl. With range 2 the inner loop is empty,
			// so every scattered digit bars its neighbours.
			for(int i = checkStraightRange - 1; i < ScatterBowl.Count; i++)
			{
				int z = 0;
				for(int j = 0; j < checkStraightRange - 1; j++)
				{
					if(ScatterBowl[i-j] - ScatterBowl[i-j-1] == 1)
					{
						z++;
					}
				}
				
				if(z+1 == checkStraightRange)
				{
					int v1 = ScatterBowl[i];
					int v2 = ScatterBowl[i-checkStraightRange+1];
					
					if(v1+1<10)
					{
						ValidBowl.Remove(v1+1);
					}
					
					if(v2-1>0)
					{
						ValidBowl.Remove(v2-1);
					}
				}
			}
			return value;
		}
		else
		{
			if(LinkBowl.Count > 0)
			{
				int j = Random.Range(0, LinkBowl.Count);
				int value = LinkBowl[j];
				
				if(value != 0)
				{
					// Run digits are kept for reuse; zero is not.
					BackupBowl.Add(value);
				}
				
				LinkBowl.RemoveAt(j);
				
				if(LinkBowl.Count == 0)
				{
					// When the last run digit is out, the kept ones become scatter choices again.
					ValidBowl.AddRange(BackupBowl);
				}
				
				return value;
			}
			else
			{
				// Both bowls are empty, so it logs and falls back to 0.
				print("# RandomStraightAndScatter WARNING #");
				return 0;
			}
		}
	}
	
	// generate new equation
	public EqualData GenerateEquation(int length)
	{
		// Builds an equation of unlinked zero elements joined by operator 1 and adds it to the
		// pool under the next equalID.
		EqualData data = new EqualData();
		
		//linkNum property reset 
		data.LinkNum = new int[length];
		
		data.ID = equalID;
		data.Value = 0;
		data.Length = length;
		data.OperatorArr = new int[length - 1];
		
		for (int i = 0; i < data.OperatorArr.Length; i++) 
		{
			data.OperatorArr[i] = 1;
		}
		
		data.ElementsData = new EqualElementsData[length];
		
		for(int i = 0; i < data.ElementsData.Length; i++)
		{
			data.ElementsData[i] = new EqualElementsData();
			data.ElementsData[i].ElementsValue = 0;
			data.ElementsData[i].ParentID = equalID;
			data.ElementsData[i].Index = i;
		}

		pool.Add(data);
		equalID++;
		
		return data;
	}
}

// equation data structure
public class EqualElementsData
{
	public int ElementsValue;
	public int ParentID;
	public int Index;
}


/// <summary>
/// Elements holding -1 are links; every such slot resolves to element NodeDataIndex of Node, so the
/// getters, the setter and the link counter follow that chain to an unlinked element.
/// </summary>
public class EqualData
{
	public int ID;
	public int Value;
	public int Length;
	public EqualElementsData[] ElementsData;
	public int[] OperatorArr;
	public EqualData Node;
	public int NodeDataIndex;
	public int NodeID;
	public int[] LinkNum;

	//color variable
	public float colorAngle;
	
	public void Initialize(string data, out int nodeDataID)
	{
		// Parses four '/' parts: "ID,Value,Length", then a "value,parentID,index" triple per
		// element, then Length-1 operators, then "nodeID or null,NodeDataIndex,NodeID" and one
		// LinkNum per element; e.g. "3,10,2/4,3,0,6,3,1/1/null,0,0,0,0". Fields past the expected
		// counts are ignored.
		string[] splitArray = data.Split(new char[]{'/'});
		
		// info header		
		string header = splitArray[0];
		string[] headerArray = header.Split(new char[]{','});
		ID = int.Parse(headerArray[0]);
		Value = int.Parse(headerArray[1]);
		Length = int.Parse(headerArray[2]);
		
		// element data
		string elementsData = splitArray[1];
		string[] elementsDataArr = elementsData.Split(new char[]{','});
		ElementsData = new EqualElementsData[Length];
		int i = 0;
		int j = 0;
		while(i<Length)
		{
			EqualElementsData element = new EqualElementsData();
			element.ElementsValue = int.Parse(elementsDataArr[j]);
			element.ParentID = int.Parse(elementsDataArr[j+1]);
			element.Index = int.Parse(elementsDataArr[j+2]);
			
			ElementsData[i] = element;
			
			i++;
			j = j+3;
		}
		
		// operator data
		string operatorString = splitArray[2];
		string[] operatorStringArr = operatorString.Split(new char[]{','});
		OperatorArr = new int[Length-1];
		for(int k = 0; k<Length-1; k++)
		{
			OperatorArr[k] = int.Parse(operatorStringArr[k]);
		}
		
		// elements node data
		string complete = splitArray[3];
		string[] completeArr = complete.Split(new char[]{','});
		if(completeArr[0] != "null")
		{
			nodeDataID = int.Parse(completeArr[0]);
		}
		else
		{
			nodeDataID = -1;
		}
		NodeDataIndex = int.Parse(completeArr[1]);
		NodeID = int.Parse(completeArr[2]);
		LinkNum = new int[Length];
		for(int k = 0; k<Length; k++)
		{
			LinkNum[k] = int.Parse(completeArr[3+k]);
		}
	}
	
	// serialize
	public string Serialize()
	{
		//header+element+operator+node
		
		string data = string.Empty;
		
		//header
		data = data + ID.ToString()+","+Value.ToString()+","+Length.ToString()+"/";
		
		//element
		for(int i = 0; i<Length; i++)
		{
			data = data + ElementsData[i].ElementsValue.ToString()+","+ElementsData[i].ParentID.ToString()+","+ElementsData[i].Index.ToString()+",";
		}
		// Each part's trailing comma is trimmed before its '/', and the final Substring drops the
		// last comma, giving the layout Initialize reads.
		data = data.TrimEnd(new char[]{','})+"/";

		//operator
		for(int i = 0; i<OperatorArr.Length; i++)
		{
			data = data + OperatorArr[i].ToString() + ",";
		}
		data = data.TrimEnd(new char[]{','})+"/";
		
		//complete
		if(Node != null)
		{
			// The node is written by its current ID, which Register later resolves with
			// GetDataByID.
			data = data + Node.ID.ToString()+",";
		}
		else
		{
			data = data + "null,";
		}
		data = data + NodeDataIndex + "," + NodeID + ",";
		for(int i = 0; i<Length; i++)
		{
			data = data + LinkNum[i].ToString()+",";
		}
		
		data = data.Substring(0, data.Length-1);
		
		return data;
	}
	
	// element value, taken from the node when linked
	public int GetValueByElementIndex(int i)
	{
		if(ElementsData[i].ElementsValue == -1)
		{
			return Node.GetValueByElementIndex(NodeDataIndex);
		}
		else
		{
			return ElementsData[i].ElementsValue;
		}
	}

	// link num sum
	public int GetLinkNumByIndex(int i, bool isAdd = true)
	{
		if(ElementsData[i].ElementsValue == -1)
		{
			return Node.GetLinkNumByIndex(NodeDataIndex, isAdd);
		}
		else
		{
			// Only the owning element's counter is raised, so asking through a link bumps its
			// node's count.
			if (isAdd)
				LinkNum[i]++;

			return LinkNum[i];
		}
	}

	// set elements
	public void SetElementsDataByIndex(int i, EqualElementsData data)
	{
		if(ElementsData[i].ElementsValue == -1)
		{
			Node.SetElementsDataByIndex(NodeDataIndex, data);
		}
		else
		{
			ElementsData[i] = data;
		}
	}
	
	// get elements
	public EqualElementsData GetElementsDataByIndex(int i)
	{
		if(ElementsData[i].ElementsValue == -1)
		{
			return Node.GetElementsDataByIndex(NodeDataIndex);
		}
		else
		{
			// Returns a new copy of the owning element, so changes to it take effect only after
			// SetElementsDataByIndex.
			EqualElementsData data = new EqualElementsData();
			data.ElementsValue = ElementsData[i].ElementsValue;
			data.ParentID = ElementsData[i].ParentID;
			data.Index = ElementsData[i].Index;
			return data;
		}
	}
	
	// check
	public bool isEqual()
	{
		// Compares the resolved sum of all elements with Value.
		if(Summation() == Value)
		{
			return true;
		}
		return false;
	}
	
	public int Summation()
	{
		int rtn = 0;
		for(int i = 0; i<Length; i++)
		{
			rtn = rtn + GetValueByElementIndex(i);
		}
		return rtn;
	}
}

/// <summary>
/// One target pair for the messup generator: its sum, a length of 2 and the two addends.
/// </summary>
public class EqualMessupData
{
	public int value;
	public int length;
	public int[] elementsArr;
	public int[] messupArr;
}
