// Stand-in for the game engine's math, physics bodies, colliders and camera frustum test: not the
// engine, only what the game's scripts call.
using System;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public struct Vector3
	{
		public float x;

		public float y;

		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public Vector3 normalized
		{
			// A zero vector gives NaN here; Unity returns the zero vector for tiny lengths.
			get { return this * (1f / (float)Math.Sqrt(Dot(this, this))); }
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x;

		public float y;

		public float z;

		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		/// <summary>
		/// Degrees; turns around z, then x, then y, as the engine does.
		/// </summary>
		public static Quaternion Euler(Vector3 euler)
		{
			return Axis(0f, 1f, 0f, euler.y) * Axis(1f, 0f, 0f, euler.x) * Axis(0f, 0f, 1f, euler.z);
		}

		private static Quaternion Axis(float x, float y, float z, float degrees)
		{
			double half = degrees * Math.PI / 360.0;
			float sin = (float)Math.Sin(half);
			return new Quaternion(x * sin, y * sin, z * sin, (float)Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
	}

	public static class Random
	{
		private static readonly System.Random msRandom = new System.Random();

		public static float value
		{
			get { return (float)msRandom.NextDouble(); }
		}
	}

	public struct Bounds
	{
		public Vector3 center;

		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}
	}

	public struct Plane
	{
		public Vector3 normal;

		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}
	}

	public static class GeometryUtility
	{
		/// <summary>
		/// Left, right, bottom, top, near and far planes, their normals pointing into the view.
		/// </summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 forward = t.rotation * new Vector3(0f, 0f, 1f);
			Vector3 up = t.rotation * new Vector3(0f, 1f, 0f);
			Vector3 right = t.rotation * new Vector3(1f, 0f, 0f);
			float tanV = (float)Math.Tan(camera.fieldOfView * Math.PI / 360.0);
			float tanH = tanV * camera.aspect;
			return new[]
			{
				new Plane(right + forward * tanH, t.position),
				new Plane(forward * tanH - right, t.position),
				new Plane(up + forward * tanV, t.position),
				new Plane(forward * tanV - up, t.position),
				new Plane(forward, t.position + forward * camera.nearClipPlane),
				new Plane(forward * -1f, t.position + forward * camera.farClipPlane)
			};
		}

		/// <summary>
		/// False when the box lies wholly behind one of the planes.
		/// </summary>
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				float reach = (Math.Abs(n.x) * bounds.size.x + Math.Abs(n.y) * bounds.size.y + Math.Abs(n.z) * bounds.size.z) / 2f;
				if (Vector3.Dot(n, bounds.center) + plane.distance + reach < 0f)
				{
					return false;
				}
			}
			return true;
		}
	}

	public class Camera : Component
	{
		public float fieldOfView = 60f;

		/// <summary>
		/// Fixed at 16:9 here; Unity derives aspect from the screen or target size.
		/// </summary>
		public float aspect = 16f / 9f;

		public float nearClipPlane = 0.3f;

		public float farClipPlane = 1000f;
	}

	public abstract class Collider : Component
	{
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;

		public Vector3 size = new Vector3(1f, 1f, 1f);

		public override Bounds bounds
		{
			// Ignores the transform's rotation and scale, which Unity's world bounds include.
			get { return new Bounds(transform.position + center, size); }
		}
	}

	/// <summary>
	/// Its pose is that of its transform; the physics step moves it under gravity unless it is
	/// kinematic.
	/// </summary>
	public class Rigidbody : Component
	{
		private static readonly Vector3 ksGravity = new Vector3(0f, -9.81f, 0f);

		public Vector3 velocity;

		public Vector3 angularVelocity;

		public bool isKinematic;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		internal void Step(float deltaTime)
		{
			if (isKinematic)
			{
				return;
			}
			// Only gravity: no drag, collisions or angularVelocity, all of which Unity's physics
			// applies.
			velocity = velocity + ksGravity * deltaTime;
			position = position + velocity * deltaTime;
		}
	}
}
