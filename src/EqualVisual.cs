/*
 * Draws one equation unit as a centre value badge with a twig and dot, plus a row of element and
 * link sprites that runs from the centre in one of four directions. SetData, SetDirection and
 * ChangeSkin all call Layout, which loads the palette for the current skin, creates or reuses
 * children named by index, and then restyles through UpdateStyle and one of four skin style
 * methods. Which style branch runs depends on whether data reports itself equal. previousEqual
 * keeps the last equality result between Layout calls, so the dot bounce and sounds play only when
 * that result flips. Serialize writes data and grid position as a '#'-separated string, and
 * Initialize reads the position part back; ShowFlower plays the closing animation and then
 * schedules replaceIcon and destroyself.
 */
using UnityEngine;


//運算視覺單位
public class EqualVisual : MonoBehaviour {

	public Sprite BGSp; //背景底圖
	public Sprite LikeSp;

	//探索模式樣本
	public Sprite Windmill_Sp;
	public Sprite Windmill_point_Sp;
	
	//解析模式樣本
	public Sprite FlowerSp;
	public Sprite CircleSp;
	public Sprite Flower_point_Sp;

	//設計模式樣本
	public Sprite RoseSp;
	public Sprite Rose_point_Sp;

	
	//數值數和
	public GameObject Value_Ins;
	//元素數和
	public GameObject Element_Ins;
	//連結單位
	public GameObject ElementLink_Ins;
	//運算數和
	public GameObject Operate_Ins;

	//三個連結
	public Sprite link_0_BG;
	public Sprite link_1_BG;
	public Sprite link_2_BG;


	/// <summary>
	/// Palette indexed by data.ID, by each element's ParentID and by 7 for the camera background,
	/// so it needs at least eight entries. Layout replaces it for skins 0 to 3. Inside this class
	/// the field name hides the type name for member access, which is why the white colour is
	/// written as UnityEngine.Color.white.
	/// </summary>
	public Color[] Color; //顏色

	/// <summary>
	/// Assigned only by SetData. Layout, Serialize, UpdateStyle and the show methods all read it,
	/// so SetData must run before any of them.
	/// </summary>
	private EqualData data; //運算單位本身訊號
	/// <summary>
	/// Grid coordinate of the unit. GetElementMapXY steps away from it, and Initialize parses it
	/// back with int.Parse, so it must hold whole numbers to survive a Serialize and Initialize
	/// round trip.
	/// </summary>
	public Vector2 Point; //繪畫座標
	/// <summary>
	/// Declaration order gives Left 0, Right 1, Up 2, Down 3, which are the integers Serialize
	/// writes and Initialize casts back.
	/// </summary>
	public enum Direction
	{
		Left,	
		Right,
		Up,
		Down,
	};
	private EqualVisual.Direction direction; //繪畫方向

	private EquationManager EM;


	/// <summary>
	/// Spacing between neighbouring elements, in local units. Element i sits at gap + i*gap along
	/// the chosen axis, and node background i sits midway between elements i and i+1.
	/// </summary>
	public float gap = 1.6f; //元素間距

	/// <summary>
	/// Set by Layout from direction. It holds the twig and dot rotation in degrees, the unit step
	/// of the element row along x and y, and the rotation of the node backgrounds.
	/// </summary>
	private int v_angle;
	private int elementX;
	private int elementY;

	private int bg_angle;

	/// <summary>
	/// Set by Layout when equality flips and read by succulentStyle to decide whether to spin the
	/// circle a quarter turn.
	/// </summary>
	private bool isChangeValue;
	/// <summary>
	/// Starts false, so the first Layout on equal data is treated as a change and plays the bounce
	/// and check sound.
	/// </summary>
	private bool previousEqual;

	/// <summary>
	/// Random start delay chosen by ShowFlower. flower subtracts it from the icon's late tweens so
	/// they keep a fixed time measured from ShowFlower.
	/// </summary>
	private float delaytime;

	/// <summary>
	/// Multiplier for Layout's tween durations. ChangeSkin sets it to 0 so the restyle snaps into
	/// place, then sets it back to 1.
	/// </summary>
	private float layoutAnimationTime = 1f;
	/// <summary>
	/// Fetches EM once from the Main component on the object named "Script". Layout reads
	/// EM.tipsPool, so this must run before the first Layout.
	/// </summary>
	void Awake()
	{
		EM = GameObject.Find("Script").GetComponent<Main>().EM;
	}
	//初始化
	public void Initialize(string dstr) 
	{
		// Only the second '#' field is parsed, the one Serialize appends after data's text, so
		// dstr needs at least one '#'. For example, "…#3,-2,1" gives Point (3,-2) and
		// Direction.Right.
		string[] list = dstr.Split('#');
		
		string[] pointstr = list[1].Split(',');

		Point = new Vector2(int.Parse(pointstr[0]), int.Parse(pointstr[1]));
		direction = (EqualVisual.Direction) int.Parse(pointstr[2]);
    }

	//序列化
	public string Serialize()
	{
		string str = string.Empty;
		str += data.Serialize();

		// Appends "#x,y,dir" after data's own text, for example "…#3,-2,1". The direction is
		// written as its enum integer so Initialize can cast it back.
		str += '#'+Point.x.ToString()+ ',' +Point.y.ToString()+ ',' + ((int)direction).ToString();

		return str;
    }

	//取得元素座標
	public Vector2 GetElementXY(int j)
	{
		// Returns the world position of child ElementSp{j}. It returns Vector2.zero when
		// data.Length is 0 or when that child does not exist, for example a slot with a negative
		// ElementsValue, whose sprite Layout never creates or destroys.
		for (int i = 0; i < data.Length; i++)
		{
			Transform t = transform.Find("ElementSp" + j);
			if(t != null ) return t.position;
		}
		return Vector2.zero;
	}

	//取得元素映射座標
	public Vector2 GetElementMapXY(int i)
	{
		// Converts direction into a unit step on the grid. Left and Right move x, Up and Down move
		// y, and the other axis stays 0.
		int mapX = 0;
		int mapY = 0;
		switch (direction)
		{
			case Direction.Down:
				mapY = -1;
				break;
			case Direction.Left:
				mapX = -1;
				break;
			case Direction.Right:
				mapX = 1;
				break;
			case Direction.Up:
				mapY = 1;
				break;
		}
		// Element i maps two grid cells per step, starting two cells out from Point. For example,
		// Point (3,4) facing Right with i = 1 gives (3 + 4, 4) = (7,4).
		return new Vector2(Point.x + mapX * (i * 2 + 1 + 1), Point.y + mapY * (i * 2 + 1 + 1));
	}

	//取得data
	public EqualData GetData()
	{
		return data;
    }

	//設定資料
	public void SetData(EqualData d)
	{
		// Layout runs at once, so setting data immediately rebuilds and restyles the children.
		data = d;
		Layout();
	}

	//設定方向
	public void SetDirection(EqualVisual.Direction di)
	{
		direction = di;
		Layout();
    }

	//取得方向
	public EqualVisual.Direction GetDirection()
	{
		return direction;
    }

	/// <summary>
	/// Rebuilds the whole visual from data, direction and the current skin. It can be called
	/// repeatedly because every child is looked up by name and reused before a new one is made.
	/// </summary>
	public void Layout()
	{
		// Each skin ID loads its own palette from the StageSet on "EV_Stage" and sets the camera
		// background to entry 7. For any other ID the palette already in the field stays in use.
		if (GameData.instance().pd.skinID == 0)
		{
			Color = GameObject.Find("EV_Stage").GetComponent<StageSet>().HarmonyColor_1;
			Camera.main.backgroundColor = Color[7];

		}
		if (GameData.instance().pd.skinID == 1)
		{
			Color = GameObject.Find("EV_Stage").GetComponent<StageSet>().HarmonyColor_2;
			Camera.main.backgroundColor = Color[7];
        }
		if (GameData.instance().pd.skinID == 2)
		{
			Color = GameObject.Find("EV_Stage").GetComponent<StageSet>().HarmonyColor_3;
			Camera.main.backgroundColor = Color[7];
		}
		if (GameData.instance().pd.skinID == 3)
		{
			Color = GameObject.Find("EV_Stage").GetComponent<StageSet>().HarmonyColor_4;
			Camera.main.backgroundColor = Color[7];
		}


		// Left and Right keep the node backgrounds unrotated, while Up and Down turn them 90
		// degrees so they lie along the vertical row.
		switch (direction)
		{
			case Direction.Left:
				v_angle = 0;				
				elementX = -1; 
				elementY = 0;

				bg_angle = 0;
				break;
			case Direction.Right:
				v_angle = 180;			
				elementX = 1;
				elementY = 0;

				bg_angle = 0;
				break;
			case Direction.Up:
				v_angle = -90;
				elementY = 1;
				elementX = 0;

				bg_angle = 90;
				break;
			case Direction.Down:
				v_angle = 90;
				elementY = -1;
				elementX = 0;

				bg_angle = 90;
				break;
		}

		//放置value
		Value_Ins.GetComponent<NumberLayout>().SetNumber(data.Value);

		//放置中控點
		transform.Find("twig").transform.localEulerAngles = new Vector3(0, 0, v_angle);
		// Twig and dot are offset 0.22 and 0.75 units toward the element row at z 5. For example,
		// facing Up the twig lands at (0, 0.22) and the dot at (0, 0.75).
		transform.Find("twig").transform.localPosition = new Vector3(0.22f * elementX, 0.22f * elementY, 5f);

		transform.Find("dot").transform.localPosition = new Vector3(0.75f * elementX, 0.75f * elementY, 5f);
		transform.Find("dot").transform.localEulerAngles = new Vector3(0, 0, v_angle);
	
		//放置連結符號背景
		for (int i = 0; i < data.Length - 1; i++)
		{
			// One background per gap between elements, so a unit with Length 3 gets
			// nodebackground0 and nodebackground1.
			GameObject nb;
			if (transform.Find("nodebackground"+i) == null)
			{
				nb = new GameObject();
				nb.name = "nodebackground"+i;
				nb.AddComponent<SpriteRenderer>().sprite = BGSp;
				nb.transform.parent = transform;
			}
            else
            {
				nb = transform.Find("nodebackground"+i).gameObject;
			
			}
			
			nb.transform.localScale = new Vector3(1.15f, 1, 0);
			// The offset gap*1.5 + i*gap falls midway between elements i and i+1. With gap 1.6,
			// background 0 sits at 2.4, between the elements at 1.6 and 3.2. It uses z 2, against
			// 1 for links and 0 for elements.
			nb.transform.localPosition = new Vector3((gap * 1.5f + i * gap) * elementX, (gap * 1.5f + i * gap) * elementY, 2);
			nb.transform.localEulerAngles = new Vector3(0, 0, bg_angle);
        }
		

		//放置元素和連結單位
		for (int i = 0; i < data.Length; i++)
		{
			//放置元素
			Transform trans_Element = transform.Find("ElementSp" + i);
			// A non-negative ElementsValue gets a number sprite. A negative value removes any
			// existing sprite for that slot, and the slot then shows only its link sprite.
			if (data.ElementsData[i].ElementsValue >= 0)
			{
				//如果不存在迭代生成一個
				GameObject go;
				if (trans_Element == null)
				{
					go = (GameObject)Instantiate(Element_Ins);
					go.transform.parent = transform;
					go.name = "ElementSp" + i;
				}
				else
				{
					go = trans_Element.gameObject;
				}
				// Uses the same offset as the link at this index, so element and link stack at one
				// spot and differ only in z.
				go.transform.localPosition = new Vector3((gap + i * gap) * elementX, (gap + i * gap) * elementY, 0);

				// Stops any running tween on the element before scaling it back to full size, so a
				// shrink still in progress is cancelled.
				iTween.Stop(go);
				iTween.ScaleTo(go,iTween.Hash("scale", Vector3.one, "time", 0.3f));

				go.GetComponent<NumberLayout>().SetNumber(data.GetValueByElementIndex(i));

				//提示層
				GameObject messup_tip = go.transform.Find("MessupTip").gameObject;
				// The tip overlay takes the palette colour of the element's ParentID, which is the
				// colour of the unit that slot is paired with.
				messup_tip.GetComponent<SpriteRenderer>().color = Color[data.ElementsData[i].ParentID];

				// The key joins ParentID and Index as text, for example ParentID 2 and Index 5
				// give "25". ShowTips builds the same key and adds it to EM.tipsPool, so a tip
				// shown once stays shown on every later Layout.
				string id_index = data.ElementsData[i].ParentID.ToString() + data.ElementsData[i].Index.ToString();
				if (EM.tipsPool.Contains(id_index))
				{
					messup_tip.SetActive( true );
					iTween.ScaleTo(messup_tip, iTween.Hash("scale",new Vector3(1.1f ,1.1f, 0),"time",2f));

					//重組互補顏色
					Color otherside_color = Color[data.ID];
					// Darkens this unit's own palette colour to 75 percent and sets alpha to 0.9.
					// For example, (0.8, 0.4, 0.2) becomes (0.6, 0.3, 0.15).
					otherside_color.r *= 0.75f;
					otherside_color.g *= 0.75f;
					otherside_color.b *= 0.75f;
					otherside_color.a = 0.9f;
					go.GetComponent<NumberLayout>().SetColor(otherside_color);
					go.GetComponent<NumberLayout>().SetScale(1.2f);
				}
				else {
					messup_tip.SetActive(false);
					go.GetComponent<NumberLayout>().SetColor(UnityEngine.Color.white);
					go.GetComponent<NumberLayout>().SetScale(1f);
				}
			}
			else if (trans_Element != null)
			{
				// Runs only when a sprite from an earlier Layout exists for a slot that is now
				// negative.
				Destroy(trans_Element.gameObject);
			}



			//放置連結單位
			trans_Element = transform.Find("ElementLinkSp" + i);

			// Link sprites are made for every slot whatever its value, so UpdateStyle and flower
			// can find ElementLinkSp0 up to Length-1.
			GameObject go_link;
			if (trans_Element == null)
			{
				go_link = (GameObject)Instantiate(ElementLink_Ins);
				go_link.transform.parent = transform;
				go_link.name = "ElementLinkSp" + i;
			}
			else
			{
				go_link = trans_Element.gameObject;
			}
			go_link.transform.localPosition = new Vector3((gap + i * gap) * elementX, (gap + i * gap) * elementY, 1);
			// Exactly -1 marks a link slot, and it takes link_1_BG when data.NodeID is 1 or
			// link_2_BG for any other NodeID. All other values, including those below -1, use
			// link_0_BG.
			if (data.ElementsData[i].ElementsValue == -1)
			{
				int nodeID = data.NodeID;
				if (nodeID == 1)
				{
					go_link.GetComponent<SpriteRenderer>().sprite = link_1_BG;
				}
                else
                {
					go_link.GetComponent<SpriteRenderer>().sprite = link_2_BG;
				}
			}
            else
            {
				go_link.GetComponent<SpriteRenderer>().sprite = link_0_BG;
			}
		}


		//將中控點修飾符最成對的顏色

		if (data.isEqual())
		{
			// The bounce stretches the dot to (0.5, 2.5) and then, after 0.2 s, widens it to (3.5,
			// 1). The check sound is timed at 0.25 s to land on the second stage.
			if (previousEqual != data.isEqual())
			{
				isChangeValue = true;
				//中間點挺起來
				iTween.ScaleTo(transform.Find("dot").gameObject, iTween.Hash("x",0.5f,"y", 2.5f, "time", 0.15f*layoutAnimationTime ));
				iTween.ScaleTo(transform.Find("dot").gameObject, iTween.Hash("x", 3.5f, "y", 1f, "time", 0.2f * layoutAnimationTime, "delay", 0.2f));

				Invoke("soundeffect", 0.25f);
			}
            else
            {
				isChangeValue = false;
			}

			// With zero durations the tweens do not reliably reach their target, so the final
			// balanced dot scale is written directly.
			if(layoutAnimationTime == 0)
            {
				transform.Find("dot").localScale = new Vector3(3.5f, 1f, 0);
			}

			// Delayed to match the check sound, so the balanced colours appear as the dot bounce
			// is under way; a skin change restyles at once, as the unbalanced branch does.
			if (layoutAnimationTime == 0)
				UpdateStyle();
			else
				Invoke("UpdateStyle", 0.25f);
        }
        else
        {
			// Mirrors the balanced branch but settles the dot back to (1, 1). The invalid sound
			// plays only after the game has started, so restyling during setup stays silent.
			if (previousEqual != data.isEqual())
			{
				isChangeValue = true;
				iTween.ScaleTo(transform.Find("dot").gameObject, iTween.Hash("x", 0.5f, "y", 2.5f, "time", 0.15f * layoutAnimationTime,"easetype",iTween.EaseType.easeInCirc));
				iTween.ScaleTo(transform.Find("dot").gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f * layoutAnimationTime, "easetype", iTween.EaseType.easeOutBack, "delay", 0.2f));

				// Main.isGameStart is checked at the moment of the flip, while soundeffect checks
				// it again when it fires 0.25 s later.
				if (GameObject.Find("Script").GetComponent<Main>().isGameStart)
				{
					GameObject.Find("Audio/invalid").GetComponent<AudioSource>().Play();
				}
			}
			else
			{
				isChangeValue = false;
			}
			if (layoutAnimationTime == 0)
			{
				transform.Find("dot").localScale = new Vector3(1f, 1f, 0);
			}
			UpdateStyle();
		}
		// Stored last so the next Layout compares against this call's result.
		previousEqual = data.isEqual();
	}


	//音效
	void soundeffect()
	{
		// Invoked 0.25 s after a flip to balanced. It checks the game-start flag when it fires,
		// not when it was scheduled.
		if (GameObject.Find("Script").GetComponent<Main>().isGameStart)
		{
			GameObject.Find("Audio/check").GetComponent<AudioSource>().Play();
		}
	}

	//樣式轉換
	void UpdateStyle()
	{
		// Tints the value background, every node background and every link in the unit's own
		// palette colour, and resets element sprites to white.
		Color myColor = Color[data.ID];
		transform.Find("ValueSp/BG").GetComponent<SpriteRenderer>().color =  myColor;
		// The background count matches Layout's Length-1. Find returns null here if Layout has not
		// already created these children.
		for (int i = 0; i < data.Length-1; i++)
		{
			transform.Find("nodebackground" + i).GetComponent<SpriteRenderer>().color = myColor;
		}
        for (int i = 0; i < data.Length; i++)
		{
			transform.Find("ElementLinkSp" + i).GetComponent<SpriteRenderer>().color = myColor;
			// Only slots other than -1 are treated as having an element sprite.
			if (data.ElementsData[i].ElementsValue != -1)
			{
				transform.Find("ElementSp" + i).GetComponent<SpriteRenderer>().color = UnityEngine.Color.white;
			}
		}
		
		// After the shared tint, exactly one style method runs for skins 0 to 3, and the skin
		// decides whether the badge shows the circle or the windmill child.
		if (GameData.instance().pd.skinID == 0)
		{
			circleStyle();
		}
		if (GameData.instance().pd.skinID == 1)
		{
			windmillStyle();
		}
		if (GameData.instance().pd.skinID == 2)
		{
			succulentStyle();
		}
		if (GameData.instance().pd.skinID == 3)
		{
			roseStyle();
		}
	}


	//perfect style
	void roseStyle()
	{
		// Rose and windmill styles share the windmill child and the same logic, and differ only in
		// the sprite assigned.
		Value_Ins.transform.Find("BG/windmill").gameObject.SetActive(true);
		Value_Ins.transform.Find("BG/circle").gameObject.SetActive(false);

		Value_Ins.transform.Find("BG/windmill").gameObject.GetComponent<SpriteRenderer>().sprite = RoseSp;
		Color myColor = Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color;

		// When balanced, colours are copied from the BG sprite with alpha forced to 1 so the twig,
		// dot and windmill match it opaquely. The Windmill component plays, and the Circle overlay
		// shrinks to 0.
		if (data.isEqual())
		{
			iTween.Stop(Value_Ins);
			iTween.MoveTo(Value_Ins, iTween.Hash("position", new Vector3(0, 0, 3), "islocal", true, "time", layoutAnimationTime));

			Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 1);
			Value_Ins.transform.Find("BG/windmill").GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 1);
			transform.Find("twig").GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 1);
			transform.Find("dot").GetComponent<SpriteRenderer>().color = transform.Find("twig").GetComponent<SpriteRenderer>().color;

			GameObject circle = Value_Ins.transform.Find("Circle").gameObject;
			iTween.ScaleTo(circle, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f*layoutAnimationTime, "easetype", iTween.EaseType.easeOutExpo));

			Value_Ins.GetComponent<NumberLayout>().SetColor(UnityEngine.Color.white);

			Value_Ins.transform.Find("BG").gameObject.GetComponent<Windmill>().Play();

		}
		else
		{
			// When unbalanced, the Circle overlay grows back to 0.74 and the number turns grey.
			// Twig, dot and background take the fixed light colour, and the windmill stops.
			GameObject circle = Value_Ins.transform.Find("Circle").gameObject;
			iTween.ScaleTo(circle, iTween.Hash("scale", new Vector3(0.74f, 0.74f, 0), "time", 0.5f * layoutAnimationTime, "easetype", iTween.EaseType.easeOutExpo));

			Color darkColor = new Color();
			darkColor.r = 0.349019616f;
			darkColor.g = 0.349019616f;
			darkColor.b = 0.349019616f;
			darkColor.a = 1;

			Value_Ins.GetComponent<NumberLayout>().SetColor(darkColor);

			Color lightColor = new Color();
			lightColor.r = 0.745098054f;
			lightColor.g = 0.745098054f;
			lightColor.b = 0.843137264f;
			lightColor.a = 1;

			transform.Find("twig").GetComponent<SpriteRenderer>().color = lightColor;
			transform.Find("dot").GetComponent<SpriteRenderer>().color = lightColor;

			iTween.Stop(Value_Ins);
			iTween.MoveTo(Value_Ins, iTween.Hash("position", new Vector3(0, 0, 3), "islocal", true, "time", layoutAnimationTime));

			Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color = lightColor;
			Value_Ins.transform.Find("BG/windmill").GetComponent<SpriteRenderer>().color = lightColor;
		
			Value_Ins.transform.Find("BG").gameObject.GetComponent<Windmill>().Stop();
		}
	}



	//perfect style
	void succulentStyle()
	{
		// Resets the windmill angle and the circle's world rotation before switching to the flower
		// sprite, so earlier spins do not carry over into this style.
		Value_Ins.transform.Find("BG").gameObject.GetComponent<Windmill>().angleValue(0);
		Value_Ins.transform.Find("BG/circle").eulerAngles = Vector3.zero;
		Value_Ins.transform.Find("BG/circle").gameObject.GetComponent<SpriteRenderer>().sprite = FlowerSp;
		Value_Ins.transform.Find("BG/circle").gameObject.SetActive(true);
		Value_Ins.transform.Find("BG/windmill").gameObject.SetActive(false);
		Color myColor = Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color;

		if (data.isEqual())
        {
			Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 1);
			transform.Find("twig").GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 1);
			transform.Find("dot").GetComponent<SpriteRenderer>().color = transform.Find("twig").GetComponent<SpriteRenderer>().color;
		
			GameObject circle = Value_Ins.transform.Find("Circle").gameObject;
			iTween.ScaleTo(circle, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f * layoutAnimationTime,"easetype",iTween.EaseType.easeOutExpo));

			Value_Ins.GetComponent<NumberLayout>().SetColor(UnityEngine.Color.white);
			Value_Ins.transform.Find("BG/circle").gameObject.GetComponent<SpriteRenderer>().color = myColor;
			iTween.ScaleTo(Value_Ins.transform.Find("BG/circle").gameObject, iTween.Hash("x", 0.9f, "y", 0.9f, "time", layoutAnimationTime));
		
			// Spins the flower a quarter turn only when equality just flipped and the game has
			// started. A ChangeSkin or repeated Layout with no flip leaves it still.
			if (isChangeValue && GameObject.Find("Script").GetComponent<Main>().isGameStart)
			{
				iTween.RotateAdd(Value_Ins.transform.Find("BG/circle").gameObject, iTween.Hash("z",90f));
			}
		}
		else
		{
			GameObject circle = Value_Ins.transform.Find("Circle").gameObject;
			iTween.ScaleTo(circle, iTween.Hash("scale", new Vector3(0.72f, 0.72f, 0), "time", 0.5f * layoutAnimationTime, "easetype", iTween.EaseType.easeOutExpo));
		
			Color darkColor = new Color();
			darkColor.r = 0.349019616f;
			darkColor.g = 0.349019616f;
			darkColor.b = 0.349019616f;
			darkColor.a = 1;

			Value_Ins.GetComponent<NumberLayout>().SetColor(darkColor);

			Color lightColor = new Color();
			lightColor.r = 0.745098054f;
			lightColor.g = 0.745098054f;
			lightColor.b = 0.843137264f;
			lightColor.a = 1;

			transform.Find("twig").GetComponent<SpriteRenderer>().color = lightColor;
			transform.Find("dot").GetComponent<SpriteRenderer>().color = lightColor;
			Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color = lightColor;
			Value_Ins.transform.Find("BG/circle").gameObject.GetComponent<SpriteRenderer>().color = lightColor;
			// The unbalanced flower settles at 0.75 scale, against 0.9 when balanced, so the state
			// also shows as size.
			iTween.ScaleTo(Value_Ins.transform.Find("BG/circle").gameObject, iTween.Hash("x", 0.75f, "y", 0.75f, "time", layoutAnimationTime));
			if (isChangeValue && GameObject.Find("Script").GetComponent<Main>().isGameStart)
			{
				iTween.RotateAdd(Value_Ins.transform.Find("BG/circle").gameObject, iTween.Hash("z", 90f));
			}
		}

	}




	//轉換為cirlce樣式
	void circleStyle()
	{
		// Stops the windmill animation because the circle skin never plays it.
		Value_Ins.transform.Find("BG/circle").gameObject.GetComponent<SpriteRenderer>().sprite = CircleSp;
		Value_Ins.transform.Find("BG").gameObject.GetComponent<Windmill>().Stop();

		
		Value_Ins.transform.Find("BG/circle").gameObject.SetActive(true);
		Value_Ins.transform.Find("BG/windmill").gameObject.SetActive(false);
		Color myColor = Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color;

		if (data.isEqual())
        {
			Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 1);
			transform.Find("twig").GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 1);
			transform.Find("dot").GetComponent<SpriteRenderer>().color = transform.Find("twig").GetComponent<SpriteRenderer>().color;
			
			GameObject circle = Value_Ins.transform.Find("Circle").gameObject;
			iTween.ScaleTo(circle, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f*layoutAnimationTime, "easetype", iTween.EaseType.easeOutExpo));

			Value_Ins.GetComponent<NumberLayout>().SetColor(UnityEngine.Color.white);
			// The balanced circle uses the BG colour at 0.55 alpha and grows to 1.25 scale, a
			// larger translucent halo behind the badge.
			Value_Ins.transform.Find("BG/circle").gameObject.GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 0.55f);
			iTween.ScaleTo(Value_Ins.transform.Find("BG/circle").gameObject, iTween.Hash("x", 1.25f, "y", 1.25f, "time", layoutAnimationTime));

		}
		else
		{
			GameObject circle = Value_Ins.transform.Find("Circle").gameObject;
			iTween.ScaleTo(circle, iTween.Hash("scale", new Vector3(0.72f, 0.72f, 0), "time", 0.5f * layoutAnimationTime, "easetype", iTween.EaseType.easeOutExpo));

			Color darkColor = new Color();
			darkColor.r = 0.349019616f;
			darkColor.g = 0.349019616f;
			darkColor.b = 0.349019616f;
			darkColor.a = 1;

			Value_Ins.GetComponent<NumberLayout>().SetColor(darkColor);

			Color lightColor = new Color();
			lightColor.r = 0.745098054f;
			lightColor.g = 0.745098054f;
			lightColor.b = 0.843137264f;
			lightColor.a = 1;

			transform.Find("twig").GetComponent<SpriteRenderer>().color = lightColor;
			transform.Find("dot").GetComponent<SpriteRenderer>().color = lightColor;
			Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color = lightColor;
			// Unbalanced, the circle scales to 0 and hides completely, unlike the flower style,
			// which keeps it at 0.75.
			iTween.ScaleTo(Value_Ins.transform.Find("BG/circle").gameObject, iTween.Hash("x", 0f, "y", 0f, "time", layoutAnimationTime));

		}
	}


	//轉換為風車樣式
	void windmillStyle()
	{
		// Uses the same structure as roseStyle with Windmill_Sp as the sprite.
		Value_Ins.transform.Find("BG/windmill").gameObject.SetActive(true);
		Value_Ins.transform.Find("BG/circle").gameObject.SetActive(false);

		Value_Ins.transform.Find("BG/windmill").gameObject.GetComponent<SpriteRenderer>().sprite = Windmill_Sp;
		Color myColor = Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color;

		if (data.isEqual())
		{
			iTween.Stop(Value_Ins);
			iTween.MoveTo(Value_Ins, iTween.Hash("position", new Vector3(0,0,3), "islocal", true,"time", layoutAnimationTime));

			Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 1);
			Value_Ins.transform.Find("BG/windmill").GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 1);
			transform.Find("twig").GetComponent<SpriteRenderer>().color = new Color(myColor.r, myColor.g, myColor.b, 1);
			transform.Find("dot").GetComponent<SpriteRenderer>().color = transform.Find("twig").GetComponent<SpriteRenderer>().color;

			GameObject circle = Value_Ins.transform.Find("Circle").gameObject;
			iTween.ScaleTo(circle, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f* layoutAnimationTime, "easetype", iTween.EaseType.easeOutExpo));
		
			Value_Ins.GetComponent<NumberLayout>().SetColor(UnityEngine.Color.white);

			Value_Ins.transform.Find("BG").gameObject.GetComponent<Windmill>().Play();
		
		}
		else
		{
			GameObject circle = Value_Ins.transform.Find("Circle").gameObject;
			iTween.ScaleTo(circle, iTween.Hash("scale", new Vector3(0.74f, 0.74f, 0), "time", 0.5f * layoutAnimationTime, "easetype", iTween.EaseType.easeOutExpo));
		
			Color darkColor = new Color();
			darkColor.r = 0.349019616f;
			darkColor.g = 0.349019616f;
			darkColor.b = 0.349019616f;
			darkColor.a = 1;

			Value_Ins.GetComponent<NumberLayout>().SetColor(darkColor);

			Color lightColor = new Color();
			lightColor.r = 0.745098054f;
			lightColor.g = 0.745098054f;
			lightColor.b = 0.843137264f;
			lightColor.a = 1;

			transform.Find("twig").GetComponent<SpriteRenderer>().color = lightColor;
			transform.Find("dot").GetComponent<SpriteRenderer>().color = lightColor;

			iTween.Stop(Value_Ins);
			iTween.MoveTo(Value_Ins, iTween.Hash("position", new Vector3(0, 0, 3), "islocal", true, "time", layoutAnimationTime));
			Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color = lightColor;
			Value_Ins.transform.Find("BG/windmill").GetComponent<SpriteRenderer>().color = lightColor;
		
			Value_Ins.transform.Find("BG").gameObject.GetComponent<Windmill>().Stop();

		}
	}


	//显示提示
	public void ShowTips(string id_index)
	{
		// Expects Layout to have created ElementSp children for every non-negative slot, since it
		// looks them up without a null check.
		for(int i = 0; i< data.Length; i++)
        {
			if (data.ElementsData[i].ElementsValue >= 0)
			{
				GameObject go = transform.Find("ElementSp" + i).gameObject;

				string check_id_index = data.ElementsData[i].ParentID.ToString() + data.ElementsData[i].Index.ToString();
				GameObject messup_tip = go.transform.Find("MessupTip").gameObject;

				messup_tip.GetComponent<SpriteRenderer>().color = Color[data.ElementsData[i].ParentID];
				// Only the first slot whose ParentID+Index text equals id_index is handled, and
				// break ends the scan. Tip colours are refreshed for the slots visited before that
				// match.
				if (check_id_index == id_index)
				{
					GameObject.Find("Script").GetComponent<Main>().ExchangeWithCoupleID(data.ElementsData[i].ParentID, data.ElementsData[i].Index, data.ID, i);
				
					// Recording the key in the pool makes later Layout calls keep this tip visible
					// and apply the darkened, enlarged number style.
					EM.tipsPool.Add(id_index);
					messup_tip.SetActive(true);
					messup_tip.transform.localScale = new Vector3(0, 0, 1);
					// The tip pops from zero to 0.8 over 0.5 s. The hint sound plays only once the
					// game has started.
					iTween.ScaleTo(messup_tip, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.5f));

					if (GameObject.Find("Script").GetComponent<Main>().isGameStart)
					{
						GameObject.Find("Audio/hint").GetComponent<AudioSource>().Play();
					}
					break;
				}
			}
		}

	}

	/// <summary>
	/// Whitens every element at 1.1 scale, then fades its own colour to fully transparent over 0.5
	/// s. includechildren false limits the fade to that object. Visible tips shrink to zero.
	/// </summary>
	public void ShowPose()
	{
		for (int i = 0; i < data.Length; i++)
		{
			if (data.ElementsData[i].ElementsValue >= 0)
			{
				GameObject go = transform.Find("ElementSp" + i).gameObject;

				string check_id_index = data.ElementsData[i].ParentID.ToString() + data.ElementsData[i].Index.ToString();
				go.GetComponent<NumberLayout>().SetColor(UnityEngine.Color.white);
				go.GetComponent<NumberLayout>().SetScale(1.1f);
				iTween.ColorTo(go, iTween.Hash("color", new Color(1, 1, 1, 0), "includechildren", false, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
				GameObject messup_tip = go.transform.Find("MessupTip").gameObject;
			
				if (messup_tip.activeSelf)
				{
					iTween.ScaleTo(messup_tip, iTween.Hash("x", 0f, "y", 0f));
				}
			}
		}
	}

	//開花!
	public void ShowFlower()
	{
		// A random delay from 0 to 0.35 s staggers the blooms of different units. It is kept in
		// delaytime so the icon's late steps can cancel it out.
		delaytime = Random.value * 0.35f;
		Invoke("flower",delaytime);
	}
	/// <summary>
	/// Folds the unit away, with the twig, dot, elements, links and backgrounds shrinking while
	/// links and backgrounds slide to the local origin. It then animates a heart icon and eight
	/// petals.
	/// </summary>
	void flower()
	{
		GameObject branch = transform.Find("twig").gameObject;
		iTween.ScaleTo(branch, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuint));
		GameObject branch_dot = transform.Find("dot").gameObject;
		iTween.ScaleTo(branch_dot, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuint));

		GameObject value = transform.Find("ValueSp").gameObject;
		iTween.ScaleTo(value, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack,"delay",0.3f));

		for (int i = 0; i < data.Length; i++)
		{
			// Links and backgrounds are looked up without null checks, so a Layout must have
			// created them first.
			GameObject elementlink = transform.Find("ElementLinkSp" + i).gameObject;
			iTween.ScaleTo(elementlink, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuint));
			iTween.MoveTo(elementlink, iTween.Hash("x", 0f, "y", 0f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuint));

			if (data.ElementsData[i].ElementsValue >= 0)
			{
				GameObject element = transform.Find("ElementSp" + i).gameObject;
				iTween.ScaleTo(element, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuint));
			}

			if (i < data.Length - 1)
			{
				GameObject nodeBackground = transform.Find("nodebackground" + i).gameObject;
				iTween.ScaleTo(nodeBackground, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuint));
				iTween.MoveTo(nodeBackground, iTween.Hash("x", 0f, "y", 0f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuint));
			}
		}

		//運算lib數量
		int count = GameObject.Find("Script").GetComponent<EquationManager>().GetPoolCount();

		//公式之愛
		GameObject icon = new GameObject();
		// The icon has no parent and is named by data.ID. replaceIcon and destroyself find it with
		// GameObject.Find, which returns the first object with that name, so live units need
		// distinct IDs.
		icon.name = "icon"+data.ID;
		icon.AddComponent<SpriteRenderer>().sprite = LikeSp;
		// With no parent, localPosition is world space, so the icon starts at the unit's world
		// position.
		icon.transform.localPosition = transform.position;
		Color colors = Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color;
		icon.GetComponent<SpriteRenderer>().color = colors;
		icon.transform.localScale = Vector3.zero;

	

		// Timeline measured from flower: spin in from 180 degrees at 0.25 s, squash and stretch at
		// 0.3, 0.55 and 0.8 s, then at 1.9 s shrink to half size while moving into the row.
		iTween.RotateFrom(icon, iTween.Hash("z",180f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack,"delay",0.25f));
		iTween.ScaleTo(icon, iTween.Hash("scale", new Vector3(1.2f,0.75f,0), "time", 0.25f, "easetype", iTween.EaseType.linear, "delay", 0.3f));
		iTween.ScaleTo(icon, iTween.Hash("scale", new Vector3(0.75f, 1.2f, 0), "time", 0.25f, "easetype", iTween.EaseType.linear, "delay", 0.55f));
		iTween.ScaleTo(icon, iTween.Hash("scale", new Vector3(1f, 1f, 0), "time", 0.25f, "easetype", iTween.EaseType.linear, "delay", 0.8f));
		//第四次 赞下去
		iTween.ScaleTo(icon, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0), "time", 0.2f, "easetype", iTween.EaseType.easeInBack, "delay", 1.0f+0.9f));
		// Spreads the icons evenly across x from -1.6 to 1.6 by ID. Example: count 5, ID 2 gives
		// -1.6 + 2*3.2/4 = 0; ID 0 gives -1.6 and ID 4 gives 1.6. A lone icon sits at 0.
		iTween.MoveTo(icon, iTween.Hash("position", new Vector3(-1.6f + (count > 1 ? data.ID * 3.2f / (count - 1) : 1.6f), 0.8f, 1f), "time", 0.35f, "delay",1.0f+0.9f));
		
		//变形
		iTween.ScaleTo(icon, iTween.Hash("scale", new Vector3(0.4f, 0.6f, 0), "time", 0.15f, "easetype", iTween.EaseType.linear, "delay", data.ID*0.05f+4.5F- delaytime));
		// Subtracting delaytime fixes these steps relative to ShowFlower. For ID 2 the icon starts
		// narrowing 4.6 s after ShowFlower and finishes at 4.9 s, whatever the random delay was.
		// Its completion then calls destroyself on this unit.
		iTween.ScaleTo(icon, iTween.Hash("scale", new Vector3(0.7f,0, 0), "time", 0.1f, "easetype", iTween.EaseType.linear, "delay", data.ID * 0.05f + 4.7F - delaytime,"oncomplete","destroyself","oncompletetarget",gameObject));

		// At 2.0 s the icon is already shrinking and moving into the row when its sprite is
		// swapped to the skin's point sprite.
		Invoke("replaceIcon",2.0f);

		//绽放花瓣
		float startAngle = Random.value * 360;
		// Eight petals spaced 45 degrees apart from a random start angle. Each starts 0.025 s
		// after the previous one.
		for(int i = 0; i < 8; i++)
        {
			GameObject bloom = new GameObject();
			bloom.name = "flower"+i;
			// Petals reuse the value badge's background sprite. They are parented to this unit, so
			// destroyself removes them with it.
			bloom.AddComponent<SpriteRenderer>().sprite = value.transform.Find("BG").GetComponent<SpriteRenderer>().sprite;
			bloom.transform.parent = transform;
			bloom.transform.localPosition = Vector3.zero;
			colors = Value_Ins.transform.Find("BG").GetComponent<SpriteRenderer>().color;
			colors.a = 0.5f;
			// Each channel is shifted by a random amount between -0.125 and 0.125, so petals
			// differ slightly from the BG colour at half alpha.
			colors.r += -0.125f + Random.value * 0.25f;
			colors.g += -0.125f + Random.value * 0.25f;
			colors.b += -0.125f + Random.value * 0.25f;
			bloom.GetComponent<SpriteRenderer>().color = colors;

			bloom.transform.localScale = Vector3.zero;

			iTween.ScaleTo(bloom, iTween.Hash("scale",new Vector3(0.2f,0.2f,0),"time",0.35f, "easetype", iTween.EaseType.easeOutCirc, "delay", 0.2f+ 0.025f * i));
			iTween.ScaleTo(bloom, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInCirc, "delay", 0.55f + 0.025f * i));
			// Petals land 0.8 units from the badge's local position. For a start angle of 30,
			// petal 2 sits at 120 degrees, about (-0.4, 0.69) from the badge.
			iTween.MoveTo(bloom, iTween.Hash("position", new Vector3( Mathf.Cos((startAngle + i * 45)* Mathf.Deg2Rad)*0.8f, Mathf.Sin((startAngle + i * 45) * Mathf.Deg2Rad)*0.8f, 0)+value.transform.localPosition , "time", 1f, "islocal", true, "delay", 0.2f + 0.025f * i));
		}
	}

	/// <summary>
	/// Called by the icon's final tween through oncompletetarget, and removes both the icon and
	/// this unit.
	/// </summary>
	void destroyself()
	{
		Destroy(GameObject.Find("icon" + data.ID));
		Destroy(gameObject);
	}

	void replaceIcon()
	{
		// Picks the point sprite for skins 0 to 3. Skin 0 reuses link_0_BG, and any other skin
		// leaves the sprite as it is.
		if (GameData.instance().pd.skinID == 1)
		{
			GameObject.Find("icon" + data.ID).GetComponent<SpriteRenderer>().sprite = Windmill_point_Sp;
		}
		if (GameData.instance().pd.skinID == 0)
		{
			GameObject.Find("icon" + data.ID).GetComponent<SpriteRenderer>().sprite = link_0_BG;
		}
		if (GameData.instance().pd.skinID == 2)
		{
			GameObject.Find("icon" + data.ID).GetComponent<SpriteRenderer>().sprite = Flower_point_Sp;
		}
		if (GameData.instance().pd.skinID == 3)
		{
			GameObject.Find("icon" + data.ID).GetComponent<SpriteRenderer>().sprite = Rose_point_Sp;
		}
	}

	public void ChangeSkin()
    {
		// Zeroing the multiplier makes Layout's tweens instant and writes final dot scales
		// directly, and the default of 1 is restored afterwards. The tween delays and Invoke
		// timings are not scaled by it.
		layoutAnimationTime = 0;
		Layout();
		layoutAnimationTime = 1;
	}
}
