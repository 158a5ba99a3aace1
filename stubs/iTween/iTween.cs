// Stand-in for the iTween Unity plugin (iTween.Hash, MoveTo, ScaleTo, EaseType): a tween component that moves or scales its object over time, then sends oncomplete.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear
	}

	enum Kind { Move, Scale }

	// Tweens alive in any scene; a tween that starts stops an earlier running one of the same kind on the same object.
	static readonly List<iTween> tweens = new List<iTween>();

	Kind kind;
	Hashtable args;
	float time = 1f;
	float delay;
	float elapsed;
	bool started;
	bool finished;
	bool isLocal;
	Vector3[] points;

	/// <summary>The arguments as name/value pairs: iTween.Hash("time", 1f, "position", v, ...).</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Moves to "position", or along "path" (Vector3[], from the current position through every point); "isLocal" moves localPosition.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	/// <summary>Scales localScale to "scale".</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		if (args.Contains("time"))
			tween.time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay"))
			tween.delay = Convert.ToSingle(args["delay"]);
		if (args.Contains("isLocal"))
			tween.isLocal = (bool)args["isLocal"];
		tweens.Add(tween);
	}

	void Update()
	{
		if (finished)
			return;
		if (args == null)
		{
			// A copy made by Instantiate of a tweening object: it has no tween of its own.
			Stop();
			return;
		}
		if (!started)
		{
			delay -= Time.deltaTime;
			if (delay > 0f)
				return;
			Begin();
		}
		else
		{
			elapsed += Time.deltaTime;
		}
		float t = time > 0f ? Math.Min(1f, elapsed / time) : 1f;
		Apply(t);
		if (t >= 1f)
			Complete();
	}

	void Begin()
	{
		started = true;
		tweens.RemoveAll(other => other == null || other.finished);
		foreach (iTween other in tweens.ToArray())
		{
			if (other != this && other.started && other.kind == kind && other.gameObject == gameObject)
				other.Stop();
		}
		List<Vector3> list = new List<Vector3>();
		if (kind == Kind.Scale)
		{
			list.Add(transform.localScale);
			if (args.Contains("scale"))
				list.Add((Vector3)args["scale"]);
		}
		else
		{
			list.Add(isLocal ? transform.localPosition : transform.position);
			if (args["path"] is Vector3[])
				list.AddRange((Vector3[])args["path"]);
			else if (args.Contains("position"))
				list.Add((Vector3)args["position"]);
		}
		points = list.ToArray();
	}

	// Linear progress t (0..1) along the polyline of points, by length.
	void Apply(float t)
	{
		float total = 0f;
		for (int i = 1; i < points.Length; i++)
			total += Distance(points[i - 1], points[i]);
		Vector3 value = points[points.Length - 1];
		float left = t * total;
		for (int i = 1; i < points.Length && t < 1f; i++)
		{
			float segment = Distance(points[i - 1], points[i]);
			if (left <= segment)
			{
				value = Lerp(points[i - 1], points[i], segment > 0f ? left / segment : 1f);
				break;
			}
			left -= segment;
		}
		if (kind == Kind.Scale)
			transform.localScale = value;
		else if (isLocal)
			transform.localPosition = value;
		else
			transform.position = value;
	}

	void Stop()
	{
		finished = true;
		tweens.Remove(this);
		Destroy(this);
	}

	void Complete()
	{
		Stop();
		string method = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(method))
			return;
		GameObject target = args["oncompletetarget"] as GameObject;
		if (target == null)
			target = gameObject;
		if (target != null)
			target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	static float Distance(Vector3 a, Vector3 b)
	{
		float x = b.x - a.x, y = b.y - a.y, z = b.z - a.z;
		return (float)Math.Sqrt(x * x + y * y + z * z);
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}
}
