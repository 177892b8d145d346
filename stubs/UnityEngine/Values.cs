// Stand-in for the Unity engine: its value types and Mathf, with only what src/ calls.
using System;
using N = System.Numerics;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y){
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z){
		}

		internal N.Vector3 n => new N.Vector3(x, y, z);

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);

		/// <summary>
		/// Only an exactly zero vector gives zero in this stub, while Unity also gives zero for any
		/// vector shorter than 1e-5.
		/// </summary>
		public Vector3 normalized => n == N.Vector3.Zero ? zero : new Vector3(N.Vector3.Normalize(n));

		public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.n, b.n);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.n);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.n * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.n / d);
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f){
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public static float Round(float f) => MathF.Round(f);
	}
}
