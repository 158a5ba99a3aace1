// Stand-in for the Firebase Unity SDK: its connection to the backend stand-in's Firebase part (/firebase/..., see stubs/Server/FirebaseStore.cs); not SDK API.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase
{
	/// <summary>One WebSocket per process to /firebase/db (requests by id, pushed value events) and HTTP for Auth and Storage.</summary>
	internal static class FirebaseWire
	{
		internal static readonly HttpClient Http = new HttpClient();
		static readonly object gate = new object();
		static Task<ClientWebSocket> connection;
		static string connectedUrl;
		static readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
		static readonly ConcurrentDictionary<long, TaskCompletionSource<JsonElement>> pending = new ConcurrentDictionary<long, TaskCompletionSource<JsonElement>>();
		static readonly ConcurrentDictionary<long, Action<string, string>> listeners = new ConcurrentDictionary<long, Action<string, string>>();
		static long lastId;

		internal static string BaseUrl { get { return StandIn.Host.ServerUrl.TrimEnd('/'); } }

		/// <summary>Sends one request; the reply message (faulted with FirebaseException on an error).</summary>
		internal static async Task<JsonElement> Request(string op, string path, string expect = null, string value = null)
		{
			long id = Interlocked.Increment(ref lastId);
			TaskCompletionSource<JsonElement> tcs = new TaskCompletionSource<JsonElement>(TaskCreationOptions.RunContinuationsAsynchronously);
			pending[id] = tcs;
			try { await Send(Message(id, op, path, expect, value)).ConfigureAwait(false); }
			catch (Exception e) { pending.TryRemove(id, out _); throw new FirebaseException(e.Message); }
			JsonElement reply = await tcs.Task.ConfigureAwait(false);
			if (reply.TryGetProperty("error", out JsonElement error)) throw new FirebaseException(error.GetString());
			return reply;
		}

		/// <summary>The "value" of a reply as JSON text, null when there is none.</summary>
		internal static string RawValue(JsonElement reply)
		{
			return reply.TryGetProperty("value", out JsonElement v) && v.ValueKind != JsonValueKind.Null ? v.GetRawText() : null;
		}

		/// <summary>Calls back (from a network thread) with the value's JSON text (null: none) or an error text.</summary>
		internal static long Listen(string path, Action<string, string> callback)
		{
			long id = Interlocked.Increment(ref lastId);
			listeners[id] = callback;
			Task.Run(async () =>
			{
				try { await Send(Message(id, "listen", path, null, null)).ConfigureAwait(false); }
				catch (Exception e) { if (listeners.TryRemove(id, out _)) callback(null, e.Message); }
			});
			return id;
		}

		internal static void Unlisten(long id)
		{
			if (listeners.TryRemove(id, out _))
				Task.Run(async () => { try { await Send(Message(id, "unlisten", null, null, null)).ConfigureAwait(false); } catch (Exception) { } });
		}

		static string Message(long id, string op, string path, string expect, string value)
		{
			StringBuilder sb = new StringBuilder("{\"id\":").Append(id).Append(",\"op\":\"").Append(op).Append('"');
			if (path != null) sb.Append(",\"path\":").Append(JsonSerializer.Serialize(path));
			if (expect != null) sb.Append(",\"expect\":").Append(expect);
			if (value != null) sb.Append(",\"value\":").Append(value);
			return sb.Append('}').ToString();
		}

		static async Task Send(string message)
		{
			ClientWebSocket ws = await Connection().ConfigureAwait(false);
			await sendLock.WaitAsync().ConfigureAwait(false);
			try { await ws.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None).ConfigureAwait(false); }
			finally { sendLock.Release(); }
		}

		static Task<ClientWebSocket> Connection()
		{
			lock (gate)
			{
				if (connection == null || connection.IsFaulted || connection.IsCanceled || connectedUrl != BaseUrl
					|| (connection.IsCompletedSuccessfully && connection.Result.State != WebSocketState.Open))
				{
					connectedUrl = BaseUrl;
					connection = Task.Run(Connect);
				}
				return connection;
			}
		}

		static async Task<ClientWebSocket> Connect()
		{
			ClientWebSocket ws = new ClientWebSocket();
			await ws.ConnectAsync(new Uri("ws" + BaseUrl.Substring(4) + "/firebase/db"), CancellationToken.None).ConfigureAwait(false);
			_ = Task.Run(() => Receive(ws));
			return ws;
		}

		static async Task Receive(ClientWebSocket ws)
		{
			byte[] buffer = new byte[64 * 1024];
			MemoryStream ms = new MemoryStream();
			string reason = "The database connection was closed";
			try
			{
				while (true)
				{
					WebSocketReceiveResult r = await ws.ReceiveAsync(buffer, CancellationToken.None).ConfigureAwait(false);
					if (r.MessageType == WebSocketMessageType.Close) break;
					ms.Write(buffer, 0, r.Count);
					if (!r.EndOfMessage) continue;
					using (JsonDocument doc = JsonDocument.Parse(ms.ToArray())) Dispatch(doc.RootElement);
					ms.SetLength(0);
				}
			}
			catch (Exception e) { reason = e.Message; }
			lock (gate)
			{
				// A connection replaced by one to another server (ServerUrl changed) leaves the new one's requests alone.
				if (connection == null || !connection.IsCompletedSuccessfully || connection.Result != ws) return;
				connection = null;
			}
			// Every pending request faults and every listener gets the reason once and is removed,
			// so none of them resume on a later connection; the Firebase SDK instead reconnects by
			// itself and keeps its listeners attached.
			foreach (long id in pending.Keys)
				if (pending.TryRemove(id, out TaskCompletionSource<JsonElement> tcs)) tcs.TrySetException(new FirebaseException(reason));
			foreach (long id in listeners.Keys)
				if (listeners.TryRemove(id, out Action<string, string> cb)) cb(null, reason);
		}

		static void Dispatch(JsonElement m)
		{
			if (m.TryGetProperty("ev", out JsonElement ev))
			{
				if (listeners.TryGetValue(ev.GetInt64(), out Action<string, string> cb)) cb(RawValue(m), null);
			}
			else if (m.TryGetProperty("id", out JsonElement id) && pending.TryRemove(id.GetInt64(), out TaskCompletionSource<JsonElement> tcs))
				tcs.TrySetResult(m.Clone());
		}

		// ---- values: JSON text <-> Dictionary<string, object> (key order kept), List<object>, string, long, double, bool ----

		internal static object Parse(string raw)
		{
			if (raw == null) return null;
			using (JsonDocument doc = JsonDocument.Parse(raw)) return From(doc.RootElement);
		}

		static object From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = From(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(From(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		internal static string ToJson(object value)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(w, value);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			switch (v)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case long or int or short or byte or sbyte or ushort or uint: w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); break;
				case ulong u: w.WriteNumberValue(u); break;
				case double or float or decimal: w.WriteNumberValue(Convert.ToDouble(v, CultureInfo.InvariantCulture)); break;
				case IDictionary d:
					w.WriteStartObject();
					foreach (DictionaryEntry entry in d) { w.WritePropertyName(entry.Key.ToString()); Write(w, entry.Value); }
					w.WriteEndObject();
					break;
				case IEnumerable items:
					w.WriteStartArray();
					foreach (object item in items) Write(w, item);
					w.WriteEndArray();
					break;
				default: w.WriteStringValue(v.ToString()); break;
			}
		}
	}
}
