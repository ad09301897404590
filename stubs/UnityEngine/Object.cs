// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and the serialization attributes, as the scripts call them (Unity 4 names).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string object_name = "";
		internal bool destroyed;
		public virtual string name { get { return object_name; } set { object_name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (!a || !b)
				return !a && !b;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && !this; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		// takes effect at the end of the frame
		public static void Destroy(Object o) { if (o) Loop.destroy_queue.Add(o); }
		public static void Destroy(Object o, float time) { Loop.Later(time, () => Destroy(o)); }

		public static Object Instantiate(Object original) { return Serial.Instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Serial.Instantiate(original, tr => { tr.position = position; tr.rotation = rotation; });
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active_self = true;
		internal bool asset;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string _name)
		{
			name = _name;
			transform = new Transform();
			transform.game_object = this;
			components.Add(transform);
			Loop.objects.Add(this);
		}

		public bool activeSelf { get { return active_self; } }
		public bool activeInHierarchy { get { return active_self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (value == active_self)
				return;
			bool was = activeInHierarchy;
			if (was)
				Loop.Call(Behaviours(), "OnDisable");
			active_self = value;
			if (!was && activeInHierarchy && !asset)
				Loop.Awake(this);
		}

		// enabled behaviours of this object and its active children
		internal IEnumerable<Component> Behaviours()
		{
			return transform.Hierarchy().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<Behaviour>().Where(b => b.enabled));
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.game_object = this;
			components.Add(c);
			Serial.Fill(c, 0);
			if (activeInHierarchy && !asset && !Loop.loading)
				Loop.Awake(this);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>() where T : Component
		{
			// searches children whether active or not and returns the first live match in
			// depth-first order, this object first; Unity's form without includeInactive skips
			// inactive objects
			return transform.Hierarchy().Select(t => t.gameObject.GetComponent<T>()).FirstOrDefault(c => c);
		}

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// options is not passed on, so both settings act alike here; Unity logs an error under
			// RequireReceiver when no component has the method
			Loop.Call(components.ToList(), method, value);
		}

		// among active scene objects, as Unity does
		public static GameObject Find(string name)
		{
			// matches the whole name only; Unity also reads a name with slashes as a path down the
			// hierarchy
			return Loop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject game_object;
		public GameObject gameObject { get { return game_object; } }
		public Transform transform { get { return game_object.transform; } }
		public override string name { get { return game_object.name; } set { game_object.name = value; } }
		public string tag { get { return game_object.tag; } set { game_object.tag = value; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Component GetComponent(Type type) { return game_object.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return game_object.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return game_object.GetComponentInChildren<T>(); }
		public void SendMessage(string method, object value, SendMessageOptions options) { game_object.SendMessage(method, value, options); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// a plain field, so changing it sends no OnEnable or OnDisable, unlike Unity's property;
		/// here it only decides whether Behaviours() lists the component
		/// </summary>
		public bool enabled = true;
		internal bool awoken, started;
	}

	public class MonoBehaviour : Behaviour
	{
		// fires while disabled or inactive, not after Destroy
		public void Invoke(string method, float time)
		{
			Loop.Later(time, () => { if (this) Loop.Call(new Component[] { this }, method); });
		}
	}

	public class Transform : Component
	{
		Vector3 local_position;
		Quaternion local_rotation = Quaternion.identity;
		Vector3 local_scale = Vector3.one;
		Transform parent_transform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return local_position; } set { local_position = value; } }
		public Quaternion localRotation { get { return local_rotation; } set { local_rotation = value; } }
		public Vector3 localEulerAngles { get { return local_rotation.eulerAngles; } set { local_rotation = Quaternion.Euler(value); } }
		public Vector3 localScale { get { return local_scale; } set { local_scale = value; } }
		public Vector3 lossyScale { get { return parent ? Vector3.Scale(parent.lossyScale, local_scale) : local_scale; } }

		// setting the parent keeps the world pose
		public Transform parent
		{
			get { return parent_transform; }
			// keeps world position and rotation but not world scale, as local_scale is left as it
			// is, whereas Unity also adjusts localScale when the parent changes
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parent_transform != null)
					parent_transform.children.Remove(this);
				parent_transform = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public Transform root { get { return parent ? parent.root : this; } }
		internal IEnumerable<Transform> Hierarchy() { return new[] { this }.Concat(children.ToList().SelectMany(c => c.Hierarchy())); }

		public Vector3 position
		{
			get { return parent ? parent.TransformPoint(local_position) : local_position; }
			set { local_position = parent ? parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return parent ? parent.rotation * local_rotation : local_rotation; }
			set { local_rotation = parent ? Quaternion.Inverse(parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform FindChild(string n) { return children.FirstOrDefault(c => c.name == n); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
	}
}
