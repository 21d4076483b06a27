// Stand-in for Unity: built-in components that only keep state (colliders, Rigidbody, Animator, audio, Camera, particles, renderers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		// The collider's box in its transform's local space (for Physics.RaycastAll).
		internal virtual bool Box(out Vector3 center, out Vector3 size) { center = size = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool Box(out Vector3 c, out Vector3 s) { c = center; s = size; return true; }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		/// <summary>
		/// The box runs along local Y and encloses the whole capsule, ends included. Unity's
		/// CapsuleCollider also has a direction setting, which is missing here.
		/// </summary>
		internal override bool Box(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2); return true; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override bool Box(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * radius * 2; return true; }
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 lastForce, totalForce;
		public ForceMode lastForceMode;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Forces are only recorded here: velocity and position never change, unlike Unity, whose
		/// physics step applies them.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { lastForce = force; lastForceMode = mode; totalForce += force; }
	}

	public class AnimationClip : Object
	{
		public float length = 1;
	}

	public struct AnimationInfo
	{
		public AnimationClip clip;
		public float weight;
	}

	public class Animator : Behaviour
	{
		public string playingClip = "Idle";
		public float speed = 1;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0; }
		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
		{
			return new[] { new AnimationInfo { clip = new AnimationClip { name = playingClip }, weight = 1 } };
		}
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;
		/// <summary>
		/// Nothing here ends playback, so isPlaying stays true until Stop, unlike Unity, where it
		/// turns false once a non-looping clip finishes.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void PlayDelayed(float delay) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioListener : Behaviour
	{
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5;
		public bool orthographic;

		// A plain perspective (or orthographic) projection from the camera's transform (no scale), aspect Screen.width / Screen.height.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
			if (orthographic) return new Vector3(0.5f + l.x / (orthographicSize * aspect) / 2, 0.5f + l.y / orthographicSize / 2, l.z);
			if (Math.Abs(l.z) < 1e-6f) l.z = 1e-6f;
			return new Vector3(0.5f + l.x / (l.z * h * aspect) / 2, 0.5f + l.y / (l.z * h) / 2, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer { }
}
