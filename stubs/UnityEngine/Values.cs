// Stand-in for the Unity engine, not Unity itself: the value types, styles and enums that the
// game's scripts use.
namespace UnityEngine
{
	/// <summary>
	/// Vector3, Color and Rect hold plain numbers, with only the sums, differences and two-decimal
	/// text that the host and the tests use.
	/// </summary>
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1, 1);
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public Font font;
		public FontStyle fontStyle;
		public TextAnchor alignment;
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public enum FontStyle { Bold, Italic }

	public enum TextAnchor { MiddleCenter }

	public enum KeyCode { A, R, S, T }
}
