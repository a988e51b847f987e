// Stand-in for Unity's Camera (engine API), written for this project's scripts.
using System;

namespace UnityEngine {
	// Looks along +z from its position (rotation is not applied). Screen (0,0) is the bottom-left pixel corner,
	// (Screen.width, Screen.height) the top-right. Orthographic: the view is 2*orthographicSize high and that times aspect wide.
	// Perspective: vertical field of view 60 degrees. The z of a screen point is its distance in front of the camera.
	public sealed class Camera : Behaviour {
		const float near = 0.3f, halfFovTan = 0.57735027f; // tan(30 deg)

		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public RenderTexture targetTexture;
		// Stand-in extension: how many times Render() was called (the stand-in draws nothing), for tests.
		public int renderCount;

		public static Camera main {
			get {
				Camera first = null;
				foreach (Object o in FindObjectsOfType(typeof(Camera))) {
					Camera c = (Camera)o;
					if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		public void Render() { renderCount++; }

		// Half the view height at the given distance in front of the camera.
		float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * halfFovTan; }

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float hh = HalfHeight(position.z), hw = hh * aspect;
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * hw, c.y + (position.y / Screen.height * 2f - 1f) * hh, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 c = transform.position;
			float depth = position.z - c.z, hh = HalfHeight(depth), hw = hh * aspect;
			if (hh == 0f) return new Vector3(0f, 0f, depth);
			return new Vector3(((position.x - c.x) / hw + 1f) / 2f * Screen.width, ((position.y - c.y) / hh + 1f) / 2f * Screen.height, depth);
		}

		// Starts on the near plane; goes along +z when orthographic, away from the eye otherwise.
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, near));
			return new Ray(p, orthographic ? Vector3.forward : p - transform.position);
		}
	}
}
