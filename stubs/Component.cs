// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine API), written for this project's scripts.
using System;
using System.Collections;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Component : Object {
		internal GameObject go;
		// Life-cycle state driven by Engine: Awake done, Start done, OnEnable called (and no OnDisable since).
		internal bool awoken, started, live;
		internal virtual bool isEnabled { get { return true; } }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; else base.name = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { go.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;
		internal override bool isEnabled { get { return enabledFlag; } }

		// OnEnable / OnDisable follow the flag once the component is awake on an active object.
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (awoken) Engine.Sync(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		// Runs the routine's first step now; later steps are driven by the frame loop.
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) {
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		// Stops the coroutines this behaviour started by that method name.
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
	}
}
