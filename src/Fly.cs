using System;
using UnityEngine;

public class Fly : MonoBehaviour
{
	private string id_index;
	private bool isT;
	private float tsp;
	private float tan;
	private float tan_0;
	private float angle;
	private float speed;
	private Vector3 target = Vector3.zero;

	public void SetPosition(Vector3 p, string i)
	{
		id_index = i;
		target = p;
		// Starts heading 210..249 degrees, down-left, before turning toward the target.
		angle = 210f + UnityEngine.Random.Range(0, 40);
		speed = 0.25f + (float)UnityEngine.Random.Range(0, 10) / 100f;
		tan_0 = 0f;
		tan = (float)UnityEngine.Random.Range(50, 150) / 10f;
		tsp = (float)UnityEngine.Random.Range(20, 50) / 1000f + 0.06f;
		EqualVisual equalVisual = GameObject.Find("EV_Stage").GetComponentInChildren<EqualVisual>();
		// The target's z is used as an index into the palette, not as depth.
		base.GetComponent<SpriteRenderer>().color = equalVisual.Color[(int)p.z];
		this.isT = false;
		base.Invoke("T", UnityEngine.Random.Range(0.4f, 1.5f));
	}

	private void T()
	{
		this.isT = true;
	}

	private void Update()
	{
		// A zero target means the sprite has not been set up yet or has already arrived.
		if (!(this.target != Vector3.zero))
		{
			return;
		}
		if (this.isT)
		{
			float targetAngle = Mathf.Atan2(this.target.y - base.transform.position.y, this.target.x - base.transform.position.x) * 57.29578f;
			float distance = Vector2.Distance(new Vector2(base.transform.position.x, base.transform.position.y), new Vector2(this.target.x, this.target.y));
			float deltaAngle = Mathf.DeltaAngle(this.angle, targetAngle);
			this.angle += deltaAngle * 0.1f;
			if (distance < 1.5f)
			{
				this.angle += deltaAngle * 0.35f;
			}
			// Speed is held between 0.15 and 0.2 per frame while homing.
			this.speed = Mathf.Min(Mathf.Max(distance * 0.01f, 0.15f), 0.2f);
			// Snaps when the next step would overshoot, then reveals the hint and destroys itself.
			if (distance <= this.speed)
			{
				base.transform.position = this.target;
				this.target = Vector3.zero;
				UnityEngine.Object.Destroy(base.gameObject);
				GameObject.Find("EV_Stage").GetComponent<StageSet>().ShowTips(this.id_index);
			}
		}
		else
		{
			// During the random delay the turn rate eases toward tan, curling the path, and the
			// speed settles toward 0.05.
			this.tan_0 += (this.tan - this.tan_0) * 0.03f;
			this.angle += this.tan_0 * -1f;
			this.speed += (0.05f - this.speed) * this.tsp;
		}
		base.transform.position += new Vector3(Mathf.Cos(this.angle * 0.017453292f) * this.speed, Mathf.Sin(this.angle * 0.017453292f) * this.speed, 0f);
	}
}
