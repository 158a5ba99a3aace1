// Stand-in for the Unity player's input and event system: what the player's typed commands do to the loaded scene (show, type, click, call, drag).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
	/// <summary>A command that could not be done; the player prints "error: " and the message.</summary>
	public class CommandException : Exception
	{
		public CommandException(string message) : base(message) { }
	}

	public static partial class Host
	{
		/// <summary>Whether the pointer's button is held (Input.GetMouseButton(0)).</summary>
		public static bool MouseDown;
		/// <summary>The pointer's position (Input.mousePosition).</summary>
		public static Vector3 MousePosition;

		static GameObject Require(string path, bool active = true)
		{
			GameObject g = FindPath(path);
			if (g == null)
				throw new CommandException("no object " + path);
			if (active && !g.activeInHierarchy)
				throw new CommandException(path + " is not active");
			return g;
		}

		/// <summary>The active objects under PATH (or all roots), one a line, two spaces of indent a level, e.g. <c>  msgText [Text: "Enter email id"]</c>, <c>[InputField: "a@b.c"]</c>, <c>[Button]</c>, <c>[Button: disabled]</c>.</summary>
		public static List<string> Show(string path = null)
		{
			List<string> lines = new List<string>();
			IEnumerable<GameObject> tops = string.IsNullOrEmpty(path) ? Roots.Where(g => g.activeInHierarchy) : new[] { Require(path) };
			foreach (GameObject g in tops)
				Describe(g, 0, lines);
			return lines;
		}

		static void Describe(GameObject g, int level, List<string> lines)
		{
			StringBuilder line = new StringBuilder(new string(' ', 2 * level)).Append(g.name);
			foreach (Component c in g.components)
			{
				if (c is Text text && text.enabled)
					line.Append(" [Text: ").Append(Quote(text.text)).Append(']');
				else if (c is InputField field)
					line.Append(" [InputField: ").Append(Quote(field.text)).Append(']');
				else if (c is Button button)
					line.Append(button.enabled && button.interactable ? " [Button]" : " [Button: disabled]");
			}
			lines.Add(line.ToString());
			foreach (Transform child in g.transform.children)
				if (child.gameObject.activeSelf)
					Describe(child.gameObject, level + 1, lines);
		}

		static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\"";

		/// <summary>Types into the InputField at PATH: its text (onValueChanged), then the end of the edit (onEndEdit), as a user leaving the field.</summary>
		public static void Type(string path, string text)
		{
			Dropdown dropdown = Require(path).GetComponent<Dropdown>();
			if (dropdown != null && int.TryParse(text, out int option))
			{
				RunMain(() => dropdown.value = option);
				return;
			}
			InputField field = Require(path).GetComponent<InputField>() ?? throw new CommandException(path + " has no InputField");
			if (!field.enabled || !field.interactable)
				throw new CommandException(path + " is not interactable");
			RunMain(() =>
			{
				field.text = text;
				field.onEndEdit.Invoke(field.text);
			});
		}

		/// <summary>Presses the Button at PATH (its onClick listeners), when it is active, enabled and interactable.</summary>
		public static void Click(string path)
		{
			Button button = Require(path).GetComponent<Button>() ?? throw new CommandException(path + " has no Button");
			if (!button.enabled || !button.interactable)
				throw new CommandException(path + " is not interactable");
			RunMain(() => button.Press());
		}

		/// <summary>Calls the public method "Type.method" of the scene's component of that type (an active one first), the arguments converted to its parameter types (an object parameter takes a PATH).</summary>
		public static void Call(string typeAndMethod, params string[] args)
		{
			int dot = typeAndMethod.LastIndexOf('.');
			if (dot <= 0)
				throw new CommandException("expected Type.method");
			System.Type type = FindType(typeAndMethod.Substring(0, dot)) ?? throw new CommandException("no type " + typeAndMethod.Substring(0, dot));
			string name = typeAndMethod.Substring(dot + 1);
			MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
				?? throw new CommandException("no public method " + name + " with " + args.Length + " parameters on " + type.Name);
			object target = null;
			if (!m.IsStatic)
			{
				MonoBehaviour[] scripts = LiveScripts().Where(type.IsInstanceOfType).ToArray();
				target = scripts.FirstOrDefault(b => b.gameObject.activeInHierarchy) ?? scripts.FirstOrDefault()
					?? throw new CommandException("no " + type.Name + " in the scene");
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] values = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
				values[i] = Arg(args[i], ps[i].ParameterType);
			RunMain(() => m.Invoke(target, values));
		}

		static object Arg(string s, System.Type t)
		{
			try
			{
				if (t == typeof(GameObject))
					return Require(s, false);
				if (typeof(Component).IsAssignableFrom(t))
					return Require(s, false).GetComponent(t) ?? throw new CommandException(s + " has no " + t.Name);
				if (t.IsEnum)
					return Enum.Parse(t, s);
				return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				throw new CommandException("cannot read " + s + " as " + t.Name);
			}
		}

		/// <summary>Drags the object at PATH onto the active object named ZONE and drops it, in Unity's order within a frame: begin-drag, drag,
		/// a physics step with the button held (OnTriggerStay2D both ways between the two colliders), then, released, a physics step with the
		/// button up, then end-drag. The pointer (Input.mousePosition) is at the zone from the drag on.</summary>
		public static void Drag(string path, string zone)
		{
			GameObject g = Require(path);
			while (g != null && !g.GetComponents<IDragHandler>().Any(h => ((Behaviour)h).isActiveAndEnabled))
				g = g.transform.parent?.gameObject;
			if (g == null)
				throw new CommandException(path + " has no drag handler");
			string error = null;
			RunMain(() =>
			{
				PointerEventData data = new PointerEventData { position = g.transform.position };
				MouseDown = true;
				MousePosition = g.transform.position;
				try
				{
					foreach (IBeginDragHandler h in Handlers<IBeginDragHandler>(g))
						Guard(() => h.OnBeginDrag(data));
					// ZONE may also name a point inside a collider (a child object of it): the nearest collider
					// on it or its parents takes the contact, with the pointer at that point.
					GameObject zoneObject = FindActive(zone);
					Collider2D zoneCollider = null;
					for (Transform t = zoneObject?.transform; t != null && zoneCollider == null; t = t.parent)
						zoneCollider = t.gameObject.GetComponent<Collider2D>();
					if (zoneCollider == null)
						error = zoneObject == null ? "no active object " + zone : zone + " has no Collider2D";
					else
						MousePosition = data.position = zoneObject.transform.position;
					foreach (IDragHandler h in Handlers<IDragHandler>(g))
						Guard(() => h.OnDrag(data));
					if (zoneCollider != null)
						PhysicsStep(g, zoneCollider);
					MouseDown = false;
					if (zoneCollider != null)
						PhysicsStep(g, zoneCollider);
				}
				finally
				{
					MouseDown = false;
				}
				foreach (IEndDragHandler h in Handlers<IEndDragHandler>(g))
					Guard(() => h.OnEndDrag(data));
			});
			if (error != null)
				throw new CommandException(error);
		}

		static T[] Handlers<T>(GameObject g) => g.destroyed || !g.activeInHierarchy ? new T[0] : g.GetComponents<T>().Where(h => ((Behaviour)(object)h).isActiveAndEnabled).ToArray();

		/// <summary>A trigger contact between the dragged object's collider and the zone's: OnTriggerStay2D to both objects' scripts (disabled ones too).</summary>
		static void PhysicsStep(GameObject dragged, Collider2D zone)
		{
			Collider2D own = dragged.GetComponent<Collider2D>();
			if (own == null || !own.isActiveAndEnabled || !zone.isActiveAndEnabled)
				return;
			foreach (MonoBehaviour b in dragged.GetComponents<MonoBehaviour>())
				Call(b, "OnTriggerStay2D", zone);
			if (!own.destroyed && !zone.destroyed && zone.isActiveAndEnabled && own.isActiveAndEnabled)
				foreach (MonoBehaviour b in zone.gameObject.GetComponents<MonoBehaviour>())
					Call(b, "OnTriggerStay2D", own);
		}
	}
}
