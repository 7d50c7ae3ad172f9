// Stand-in for the Unity engine (no rendering/sound/physics): Color.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);

		/// <summary>
		/// Exact component equality here; Unity's == treats colors within a tiny tolerance as
		/// equal.
		/// </summary>
		public static bool operator ==(Color lhs, Color rhs) => lhs.r == rhs.r && lhs.g == rhs.g && lhs.b == rhs.b && lhs.a == rhs.a;
		public static bool operator !=(Color lhs, Color rhs) => !(lhs == rhs);
		public override bool Equals(object obj) => obj is Color c && this == c;
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
	}
}
