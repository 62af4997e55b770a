// Stand-in for Unity's value types: Vector3 and Color.
namespace UnityEngine {
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator * (Vector3 v, float f) {
			return new Vector3 (v.x * f, v.y * f, v.z * f);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public override string ToString () {
			return "(" + x.ToString ("0.##") + ", " + y.ToString ("0.##") + ", " + z.ToString ("0.##") + ")";
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public static Color white = new Color (1, 1, 1, 1);
		public static Color black = new Color (0, 0, 0, 1);

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>
		/// Unlike Unity, t is not clamped to 0..1 here.
		/// </summary>
		public static Color Lerp (Color from, Color to, float t) {
			return new Color (from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}
}
