/*
 * Sets a sprite's z from its y whenever the two drift apart, so sprites sort by their height on
 * screen.
 */
using UnityEngine;

public class ZUpdate : MonoBehaviour
{
	private int offset = 0;
	public int z = 0;

	void Awake()
	{
		if (gameObject.CompareTag("Background"))
		{
			Destroy(this);
			return;
		}

		FixedUpdate();
	}

	void Start()
	{
	}

	void FixedUpdate()
	{
		// This gives z = y - 400 - offset, truncated; for example, y 150 gives -250.
		int z1 = (int)-(-transform.position.y + 400f + offset);

		if (z != z1 || transform.position.z != z1)
		{
			z = z1;
			transform.position = new Vector3(transform.position.x, transform.position.y, z);
		}
	}
}
