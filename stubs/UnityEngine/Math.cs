// Stand-in for the Unity engine's Vector3 and Quaternion: plain vector and rotation math.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// The rotation that turns the z axis to forward with no roll: a turn about the y axis, then a pitch.
		public static Quaternion LookRotation(Vector3 forward)
		{
			double length = Math.Sqrt(forward.x * forward.x + forward.y * forward.y + forward.z * forward.z);
			if (length == 0) return identity;
			double yaw = Math.Atan2(forward.x, forward.z) / 2, pitch = -Math.Asin(forward.y / length) / 2;
			double sy = Math.Sin(yaw), cy = Math.Cos(yaw), sp = Math.Sin(pitch), cp = Math.Cos(pitch);
			return new Quaternion((float)(cy * sp), (float)(sy * cp), (float)(-sy * sp), (float)(cy * cp));
		}

		// Turns from toward to along the shortest arc, by maxDegreesDelta at most.
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			double dot = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w;
			double half = Math.Acos(Math.Min(Math.Abs(dot), 1));
			double angle = 2 * half * 180 / Math.PI;
			if (angle <= maxDegreesDelta) return to;
			double t = maxDegreesDelta / angle;
			double a = Math.Sin((1 - t) * half) / Math.Sin(half), b = (dot < 0 ? -1 : 1) * Math.Sin(t * half) / Math.Sin(half);
			return new Quaternion((float)(a * from.x + b * to.x), (float)(a * from.y + b * to.y), (float)(a * from.z + b * to.z), (float)(a * from.w + b * to.w));
		}
	}
}
