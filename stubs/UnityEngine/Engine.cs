// Stand-in for the Unity engine's Animator (parameters, and a controller of states for
// GetCurrentAnimatorStateInfo), Camera, renderers, text mesh, textures and audio. Nothing is drawn or
// played: a renderer only keeps its settings, and a sound only its clip.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// a state is current while its condition on the parameters holds
	public class AnimatorState
	{
		public string name;
		public Func<Animator, bool> condition;
		public float length = 1;
	}

	public class RuntimeAnimatorController : Object
	{
		public List<AnimatorState> states = new List<AnimatorState>();
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime;
		public bool IsName(string state) { return name == state; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool applyRootMotion;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		AnimatorState state;
		float state_time;

		T Get<T>(string name) { return parameters.ContainsKey(name) ? (T)parameters[name] : default(T); }
		public bool GetBool(string name) { return Get<bool>(name); }
		public int GetInteger(string name) { return Get<int>(name); }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return state == null ? new AnimatorStateInfo() : new AnimatorStateInfo { name = state.name, normalizedTime = state_time / state.length };
		}

		internal void Tick(float dt)
		{
			AnimatorState now = runtimeAnimatorController ? runtimeAnimatorController.states.FirstOrDefault(s => s.condition(this)) : null;
			state_time = now == state ? state_time + dt : 0;
			state = now;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		// the first enabled camera tagged MainCamera
		public static Camera main
		{
			get { return Loop.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); }
		}

		// pixels from the bottom left, z the distance in front
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float f = Screen.height / 2 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), z = Math.Abs(l.z) < 1e-5f ? 1e-5f : l.z;
			return new Vector3(Screen.width / 2 + l.x / z * f, Screen.height / 2 + l.y / z * f, l.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get { return false; } }
		public void Play() { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}
