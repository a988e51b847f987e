/*
 * Scrolls the credits up at speed units per second until y is reached, then loads nextScene; a
 * left click skips ahead.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
	public int y = 100;
	public string nextScene = "main_menu";
	public float speed = 1;

	void Update()
	{
		if (transform.position.y < y)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.deltaTime, transform.position.z);
		}
		else
		{
			Finish();
		}

		if (Input.GetMouseButtonDown(0))
		{
			Finish();
		}
	}

	void Finish()
	{
		Preloader.GetInstance().LoadLevel(nextScene);
	}
}
