// Stand-in for Unity's immediate-mode and legacy GUI drawing (GUI, GUITexture, Gizmos); keeps state, draws nothing.
namespace UnityEngine
{
	public class GUI
	{
		// Stand-in extension: the last texture drawn and where, for tests.
		public static Texture lastTexture;
		public static Rect lastPosition;
		public static void DrawTexture(Rect position, Texture image) { lastPosition = position; lastTexture = image; }
	}

	public sealed class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public sealed class Gizmos
	{
		public static Color color = new Color(1, 1, 1, 1);
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
