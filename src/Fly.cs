/*
 * Hint marker that wanders off on a curl, then after a random delay steers to its target; on
 * arrival it destroys itself and has the EV_Stage StageSet show the hint whose key it carries.
 * SetPosition starts it, and until then, and after arrival, the zero target keeps Update idle.
 */
using UnityEngine;

public class Fly : MonoBehaviour
{
	private string id_index;
	private bool isHoming;
	private float speedEase;
	private float turnTarget;
	private float turnRate;
	private float angle;
	private float speed;
	private Vector3 target = Vector3.zero;

	public void SetPosition(Vector3 p, string i)
	{
		id_index = i;
		target = p;
		angle = 210f + Random.Range(0, 40);
		speed = 0.25f + Random.Range(0, 10) / 100f;
		turnRate = 0f;
		turnTarget = Random.Range(50, 150) / 10f;
		speedEase = Random.Range(20, 50) / 1000f + 0.06f;
		EqualVisual equalVisual = GameObject.Find("EV_Stage").GetComponentInChildren<EqualVisual>();
		// The target's z is not a depth but an index into the EqualVisual colour list.
		GetComponent<SpriteRenderer>().color = equalVisual.Color[(int)p.z];
		isHoming = false;
		Invoke("StartHoming", Random.Range(0.4f, 1.5f));
	}

	private void StartHoming()
	{
		isHoming = true;
	}

	private void Update()
	{
		if (target == Vector3.zero)
		{
			return;
		}
		if (isHoming)
		{
			float targetAngle = Mathf.Atan2(target.y - transform.position.y, target.x - transform.position.x) * Mathf.Rad2Deg;
			float distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(target.x, target.y));
			float deltaAngle = Mathf.DeltaAngle(angle, targetAngle);
			angle += deltaAngle * 0.1f;
			if (distance < 1.5f)
			{
				angle += deltaAngle * 0.35f;
			}
			// Speed is distance/100 held between 0.15 and 0.2 units per frame, and arrival snaps
			// to the target once it is within one step.
			speed = Mathf.Min(Mathf.Max(distance * 0.01f, 0.15f), 0.2f);
			if (distance <= speed)
			{
				transform.position = target;
				target = Vector3.zero;
				Destroy(gameObject);
				GameObject.Find("EV_Stage").GetComponent<StageSet>().ShowTips(id_index);
			}
		}
		else
		{
			// During the random delay the turn rate eases toward its target, curling the path, and the
			// speed settles toward 0.05.
			turnRate += (turnTarget - turnRate) * 0.03f;
			angle += turnRate * -1f;
			speed += (0.05f - speed) * speedEase;
		}
		transform.position += new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * speed, Mathf.Sin(angle * Mathf.Deg2Rad) * speed, 0f);
	}
}
