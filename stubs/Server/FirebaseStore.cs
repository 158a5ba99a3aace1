// Stand-in for Google's Firebase project (Realtime Database, email/password Auth, Storage): in memory, served under /firebase/.
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Channels;

/// <summary>
/// The database is one JSON tree held as OrderedDictionary (objects, insertion order kept), List (arrays), string,
/// long, double and bool; null and empty objects/arrays are not stored, as in Firebase. Wire (WebSocket /firebase/db,
/// one JSON message each way): {"id","op":"get","path"} → {"id","value"}; {"id","op":"set","path","value"} → {"id"};
/// {"id","op":"tx","path","expect","value"} → {"id","committed":true|false,"value":stored value}, written only when
/// the stored value still equals "expect"; {"id","op":"listen","path"} → pushes {"ev":id,"value"} now and on every
/// change of the value at the path; {"id","op":"unlisten"}. A failed request gets {"id","error"}.
/// Auth: POST /firebase/auth/signin {"email","password"} → {"uid","displayName","email"} or 400 {"error"}.
/// Storage: PUT, GET and HEAD /firebase/storage/&lt;path&gt;.
/// </summary>
public static class FirebaseStore
{
	sealed class Listener { public ChannelWriter<string> Out; public long Id; public string[] Path; public string Last; }
	sealed class AuthUser { public string Uid, Email, Password, DisplayName; }

	static readonly object gate = new object();
	static object root;
	static readonly List<Listener> listeners = new List<Listener>();
	static readonly Dictionary<string, AuthUser> users = new Dictionary<string, AuthUser>();
	static readonly ConcurrentDictionary<string, (byte[] Data, string Type)> files = new ConcurrentDictionary<string, (byte[], string)>();
	static string baseUrl;
	static readonly JsonWriterOptions writerOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static void MapEndpoints(WebApplication app)
	{
		app.Lifetime.ApplicationStarted.Register(() =>
			baseUrl = app.Urls.FirstOrDefault(u => u.StartsWith("http://")) ?? app.Urls.FirstOrDefault() ?? baseUrl);
		// Neither the database socket nor the Storage routes below ask for a sign-in or check any
		// rules, whereas Firebase applies the project's Security Rules to every database and
		// Storage request.
		app.Map("/firebase/db", async (HttpContext ctx) =>
		{
			if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
			using WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync();
			await Serve(ws, ctx.RequestAborted);
		});
		app.MapPost("/firebase/auth/signin", async (HttpContext ctx) =>
		{
			using JsonDocument doc = await JsonDocument.ParseAsync(ctx.Request.Body);
			string email = doc.RootElement.TryGetProperty("email", out JsonElement e) ? e.GetString() : null;
			string password = doc.RootElement.TryGetProperty("password", out JsonElement p) ? p.GetString() : null;
			AuthUser user;
			lock (gate) user = users.Values.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
			if (user == null)
				return Results.Json(new { error = "There is no user record corresponding to this identifier. The user may have been deleted." }, statusCode: 400);
			if (user.Password != password)
				return Results.Json(new { error = "The password is invalid or the user does not have a password." }, statusCode: 400);
			// Only these three fields come back, while Firebase Auth's sign-in also returns an ID
			// token and a refresh token.
			return Results.Json(new { uid = user.Uid, displayName = user.DisplayName, email = user.Email });
		});
		app.MapPut("/firebase/storage/{**path}", async (HttpContext ctx, string path) =>
		{
			baseUrl ??= ctx.Request.Scheme + "://" + ctx.Request.Host;
			using MemoryStream ms = new MemoryStream();
			await ctx.Request.Body.CopyToAsync(ms);
			files[string.Join("/", Split(path))] = (ms.ToArray(), ctx.Request.ContentType ?? "application/octet-stream");
			return Results.Ok();
		});
		app.MapMethods("/firebase/storage/{**path}", new[] { "GET", "HEAD" }, (string path) =>
			files.TryGetValue(string.Join("/", Split(path)), out var f) ? Results.Bytes(f.Data, f.Type) : Results.NotFound());
	}

	// ---- in-process API for the game-server part ----

	public static object Get(string path)
	{
		lock (gate) return Export(Find(Split(path)));
	}

	public static void Set(string path, object value)
	{
		object v = Import(value);
		string[] segs = Split(path);
		lock (gate) { Put(segs, v); Notify(segs); }
	}

	/// <summary>Sets several children (keys may be paths) in one change: a listener sees one event.</summary>
	public static void Update(string path, Dictionary<string, object> children)
	{
		var parts = children.Select(kv => (Segs: Split(path + "/" + kv.Key), Value: Import(kv.Value))).ToList();
		lock (gate)
		{
			foreach (var part in parts) Put(part.Segs, part.Value);
			foreach (var part in parts) Notify(part.Segs);
		}
	}

	public static void CreateUser(string uid, string email, string password, string displayName)
	{
		// Nothing is checked here, whereas Firebase Auth refuses an email that is already in use
		// and a password shorter than six characters.
		lock (gate) users[uid] = new AuthUser { Uid = uid, Email = email, Password = password, DisplayName = displayName };
	}

	public static bool SetPassword(string uid, string newPassword)
	{
		lock (gate)
		{
			if (!users.TryGetValue(uid, out AuthUser user)) return false;
			user.Password = newPassword;
			return true;
		}
	}

	public static string GetStorageUrl(string objectPath)
	{
		objectPath = string.Join("/", Split(objectPath));
		if (!files.ContainsKey(objectPath)) return null;
		return (baseUrl ?? "http://127.0.0.1:5080").TrimEnd('/') + "/firebase/storage/"
			+ string.Join("/", objectPath.Split('/').Select(Uri.EscapeDataString));
	}

	// ---- database wire ----

	static async Task Serve(WebSocket ws, CancellationToken ct)
	{
		Channel<string> outbox = Channel.CreateUnbounded<string>(new UnboundedChannelOptions { SingleReader = true });
		Task sender = Task.Run(async () =>
		{
			await foreach (string m in outbox.Reader.ReadAllAsync())
				await ws.SendAsync(Encoding.UTF8.GetBytes(m), WebSocketMessageType.Text, true, ct);
		});
		byte[] buffer = new byte[64 * 1024];
		using MemoryStream ms = new MemoryStream();
		try
		{
			while (true)
			{
				WebSocketReceiveResult r = await ws.ReceiveAsync(buffer, ct);
				if (r.MessageType == WebSocketMessageType.Close) break;
				ms.Write(buffer, 0, r.Count);
				if (!r.EndOfMessage) continue;
				Handle(ms.ToArray(), outbox.Writer);
				ms.SetLength(0);
			}
		}
		catch (Exception) { }
		lock (gate) listeners.RemoveAll(l => l.Out == outbox.Writer);
		outbox.Writer.TryComplete();
		try { await sender; } catch (Exception) { }
		if (ws.State == WebSocketState.CloseReceived)
			try { await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None); } catch (Exception) { }
	}

	static void Handle(byte[] message, ChannelWriter<string> outbox)
	{
		long id = 0;
		try
		{
			using JsonDocument doc = JsonDocument.Parse(message);
			JsonElement m = doc.RootElement;
			id = m.GetProperty("id").GetInt64();
			string op = m.GetProperty("op").GetString();
			// Keys here may hold any characters, whereas Firebase rejects keys that contain '.',
			// '#', '$', '[' or ']'.
			string[] path = m.TryGetProperty("path", out JsonElement p) ? Split(p.GetString()) : new string[0];
			lock (gate)
			{
				switch (op)
				{
					case "get":
						outbox.TryWrite("{\"id\":" + id + ",\"value\":" + Json(Find(path)) + "}");
						break;
					case "set":
						Put(path, FromJson(m.GetProperty("value")));
						Notify(path);
						outbox.TryWrite("{\"id\":" + id + "}");
						break;
					case "tx":
						string current = Json(Find(path));
						bool committed = current == Json(FromJson(m.GetProperty("expect")));
						if (committed)
						{
							Put(path, FromJson(m.GetProperty("value")));
							Notify(path);
							current = Json(Find(path));
						}
						outbox.TryWrite("{\"id\":" + id + ",\"committed\":" + (committed ? "true" : "false") + ",\"value\":" + current + "}");
						break;
					case "listen":
						Listener l = new Listener { Out = outbox, Id = id, Path = path, Last = Json(Find(path)) };
						listeners.Add(l);
						outbox.TryWrite("{\"ev\":" + id + ",\"value\":" + l.Last + "}");
						break;
					case "unlisten":
						listeners.RemoveAll(x => x.Out == outbox && x.Id == id);
						break;
					default:
						throw new InvalidOperationException("unknown op " + op);
				}
			}
		}
		catch (Exception e)
		{
			outbox.TryWrite("{\"id\":" + id + ",\"error\":" + JsonSerializer.Serialize(e.Message) + "}");
		}
	}

	/// <summary>Under gate: sends each listener at, under or above the changed path its value, if that changed.</summary>
	static void Notify(string[] changed)
	{
		foreach (Listener l in listeners)
		{
			int n = Math.Min(l.Path.Length, changed.Length);
			bool related = true;
			for (int i = 0; i < n && related; i++) related = l.Path[i] == changed[i];
			if (!related) continue;
			string json = Json(Find(l.Path));
			if (json == l.Last) continue;
			l.Last = json;
			l.Out.TryWrite("{\"ev\":" + l.Id + ",\"value\":" + json + "}");
		}
	}

	// ---- the tree ----

	static string[] Split(string path) =>
		(path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

	static object Find(string[] segs)
	{
		object node = root;
		foreach (string key in segs)
		{
			if (node is OrderedDictionary<string, object> dict) node = dict.TryGetValue(key, out object c) ? c : null;
			else if (node is List<object> list && int.TryParse(key, NumberStyles.None, CultureInfo.InvariantCulture, out int i) && i < list.Count) node = list[i];
			else return null;
		}
		return node;
	}

	static void Put(string[] segs, object value) => root = With(root, segs, 0, value);

	/// <summary>Returns the node at this level after writing value at segs[i..]; null when it ends up empty.</summary>
	static object With(object node, string[] segs, int i, object value)
	{
		if (i == segs.Length) return value;
		string key = segs[i];
		if (node is List<object> list && int.TryParse(key, NumberStyles.None, CultureInfo.InvariantCulture, out int idx) && idx <= list.Count)
		{
			object nc = With(idx < list.Count ? list[idx] : null, segs, i + 1, value);
			if (idx < list.Count) list[idx] = nc; else if (nc != null) list.Add(nc);
			while (list.Count > 0 && list[^1] == null) list.RemoveAt(list.Count - 1);
			return list.Count == 0 ? null : list;
		}
		OrderedDictionary<string, object> dict = node as OrderedDictionary<string, object> ?? new OrderedDictionary<string, object>();
		object child = With(dict.TryGetValue(key, out object old) ? old : null, segs, i + 1, value);
		if (child == null) dict.Remove(key); else dict[key] = child;
		return dict.Count == 0 ? null : dict;
	}

	static object FromJson(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				OrderedDictionary<string, object> dict = new OrderedDictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) { object v = FromJson(p.Value); if (v != null) dict[p.Name] = v; }
				return dict.Count == 0 ? null : dict;
			case JsonValueKind.Array:
				List<object> list = e.EnumerateArray().Select(FromJson).ToList();
				return list.Count == 0 ? null : list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	/// <summary>A caller's value as a fresh tree node.</summary>
	static object Import(object v)
	{
		switch (v)
		{
			case null: return null;
			case string s: return s;
			case bool b: return b;
			case long or int or short or byte or sbyte or ushort or uint or ulong: return Convert.ToInt64(v, CultureInfo.InvariantCulture);
			case double or float or decimal: return Convert.ToDouble(v, CultureInfo.InvariantCulture);
			case JsonElement je: return FromJson(je);
			case IDictionary d:
				OrderedDictionary<string, object> dict = new OrderedDictionary<string, object>();
				foreach (DictionaryEntry entry in d) { object c = Import(entry.Value); if (c != null) dict[entry.Key.ToString()] = c; }
				return dict.Count == 0 ? null : dict;
			case IEnumerable items:
				List<object> list = items.Cast<object>().Select(Import).ToList();
				return list.Count == 0 ? null : list;
			default: return v.ToString();
		}
	}

	/// <summary>A fresh copy for a caller: Dictionary&lt;string, object&gt; (in key order) and List&lt;object&gt;.</summary>
	static object Export(object node) => node switch
	{
		OrderedDictionary<string, object> dict => dict.ToDictionary(kv => kv.Key, kv => Export(kv.Value)),
		List<object> list => list.Select(Export).ToList(),
		_ => node,
	};

	static string Json(object node)
	{
		using MemoryStream ms = new MemoryStream();
		using (Utf8JsonWriter w = new Utf8JsonWriter(ms, writerOptions)) Write(w, node);
		return Encoding.UTF8.GetString(ms.ToArray());
	}

	static void Write(Utf8JsonWriter w, object node)
	{
		switch (node)
		{
			case null: w.WriteNullValue(); break;
			case string s: w.WriteStringValue(s); break;
			case bool b: w.WriteBooleanValue(b); break;
			case long l: w.WriteNumberValue(l); break;
			case double d: w.WriteNumberValue(d); break;
			case OrderedDictionary<string, object> dict:
				w.WriteStartObject();
				foreach (var kv in dict) { w.WritePropertyName(kv.Key); Write(w, kv.Value); }
				w.WriteEndObject();
				break;
			case List<object> list:
				w.WriteStartArray();
				foreach (object item in list) Write(w, item);
				w.WriteEndArray();
				break;
		}
	}
}
