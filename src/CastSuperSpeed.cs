/*
 * Drives a recharging super-speed button. The timer fills while idle, and once it is full a tap or
 * a z-pattern gesture starts a cast. The cast drains the timer and keeps every AIBehaviour at
 * super speed until the timer empties. Update advances the timer and redraws the button every
 * frame.
 */
using UnityEngine;

public class CastSuperSpeed : MonoBehaviour
{
	public float castTimeMax = 60;
	public float castTimeInc = 1;
	public float castTimeDec = 1;

	private float castTime = 0;
	private bool castProgress = false;

	void Start()
	{
		UpdateView();
	}

	void Update()
	{
		if (castProgress)
		{
			if (castTime > 0)
			{
				castTime -= castTimeDec * Time.deltaTime;
			}

			if (castTime <= 0)
			{
				castTime = 0;
			
				StopCast();
			}
		}
		else
		{
			if (castTime < castTimeMax)
			{
				castTime += castTimeInc * Time.deltaTime;
			}

			// Clamping to exactly castTimeMax matters because readiness is tested with ==. With
			// the defaults of 60 and 1 per second, a full charge takes 60 seconds and a cast lasts
			// 60.
			if (castTime > castTimeMax)
			{
				castTime = castTimeMax;
			}
		}

		UpdateView();
	}

	void UpdateView()
	{
		// The countdown label is hidden only when the timer is full.
		if (castTime == castTimeMax)
		{
			transform.GetChild(0).gameObject.active = false;
		}
		else
		{
			transform.GetChild(0).gameObject.active = true;

			tk2dTextMesh textMesh = GetComponentInChildren<tk2dTextMesh>();
			textMesh.text = ((int)castTime).ToString();
			textMesh.Commit();
		}

		// Grey while charging, white when full or casting.
		if (!castProgress && castTime < castTimeMax)
		{
			GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		}
		else
		{
			GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
	}

	void OnPointerDown()
	{
		if (castTime == castTimeMax)
		{
			StartCast();
		}
	}

	void OnGesture(string gesture)
	{
		if (castTime == castTimeMax && gesture == "z-pattern")
		{
			OnPointerDown();
			Instantiate(Resources.Load("Gestures/RuneSprite"));
		}
	}

	void StartCast()
	{
		castProgress = true;
		CastManager.GetInstance().EnableCast(CastManager.CastType.CAST_WORKER_SPEED);

		AIBehaviour[] aiObjects = FindSceneObjectsOfType(typeof(AIBehaviour)) as AIBehaviour[];
		foreach (AIBehaviour item in aiObjects)
		{
			item.StartSuperSpeed();
		}
	}

	void StopCast()
	{
		castProgress = false;
		CastManager.GetInstance().DisableCast(CastManager.CastType.CAST_WORKER_SPEED);

		AIBehaviour[] aiObjects = FindSceneObjectsOfType(typeof(AIBehaviour)) as AIBehaviour[];
		foreach (AIBehaviour item in aiObjects)
		{
			item.StopSuperSpeed();
		}
	}
}
