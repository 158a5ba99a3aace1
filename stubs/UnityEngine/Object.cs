// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour (the scene objects; lifecycle in StandIn/Runtime.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName = "";

		public virtual string name { get => objName; set => objName = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => Host.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original);
		public static void Destroy(Object obj) => Host.Destroy(obj);
		public static void DestroyObject(Object obj) => Host.Destroy(obj);
		public static void DontDestroyOnLoad(Object target) => Host.DontDestroyOnLoad(target);
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set { if (isEnabled != value) { isEnabled = value; Host.EnabledChanged(this); } }
		}
		public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by StandIn.Host.
		[NonSerialized] internal bool awoken, started, onEnableCalled;

		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Host.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Host.CancelInvoke(this, methodName);

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value) => Host.StartCoroutine(this, methodName, value);
		public void StopCoroutine(string methodName) => Host.StopCoroutines(this, r => r.byName == methodName);
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeFlag = true;
		[NonSerialized] internal bool isAsset;          // part of a prefab asset: never in a scene, no lifecycle
		[NonSerialized] internal bool dontDestroy;      // root object kept over scene loads

		/// <summary>A new, empty object at the root of the loaded scene.</summary>
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { Host.AddRoot(this); }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			components.Add(new RectTransform { go = this });
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => !isAsset && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeFlag == value)
				return;
			bool before = activeInHierarchy;
			activeFlag = value;
			Host.ActiveChanged(this, before);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t)
					list.Add(t);
			return list.ToArray();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => Host.AddComponent(this, type);

		/// <summary>Calls the method of that name (any visibility) on every script of this object; a parameterless method is called without the value.</summary>
		public void SendMessage(string methodName, object value = null) => Host.SendMessage(this, methodName, value, true);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Host.SendMessage(this, methodName, value, options == SendMessageOptions.RequireReceiver);

		/// <summary>An active object of the loaded scenes by name, or by path "a/b/c" from a root.</summary>
		public static GameObject Find(string name) => Host.FindActive(name);
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Vector3 localScale { get => localScl; set => localScl = value; }
		/// <summary>
		/// With no rotation here, this is simply the product of the local scales up the parent
		/// chain, unlike Unity, where rotation skews the result.
		/// </summary>
		public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

		/// <summary>World position: the parents' positions and scales applied to localPosition (no rotation).</summary>
		public Vector3 position
		{
			get => parentT == null ? localPos : parentT.position + Vector3.Scale(parentT.lossyScale, localPos);
			set => localPos = parentT == null ? value : Divide(value - parentT.position, parentT.lossyScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count)
				throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		/// <summary>A direct child by name, or a descendant by path "a/b"; inactive ones too; null when none.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				t = t.children.Find(c => c.go.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string n) => Find(n);

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) => Host.SetParent(this, p, worldPositionStays);

		internal void SetWorld(Vector3 pos, Vector3 scale)
		{
			position = pos;
			localScl = parentT == null ? scale : Divide(scale, parentT.lossyScale);
		}

		List<Transform> Siblings => parentT != null ? parentT.children : Host.RootTransforms(this);
		public void SetSiblingIndex(int index)
		{
			List<Transform> list = Siblings;
			list.Remove(this);
			list.Insert(Math.Clamp(index, 0, list.Count), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < childCount; i++)
				yield return GetChild(i);
		}
	}

	/// <summary>Every Transform here is a RectTransform; without anchors, anchoredPosition is localPosition and rect is sizeDelta.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 offsetMin;
		public Vector2 offsetMax;
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A yield instruction that holds the coroutine while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly double until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + (double)time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always true here, since nothing loads asynchronously, whereas Unity's operation reports
		/// false until the work ends.
		/// </summary>
		public bool isDone => true;
	}
}
