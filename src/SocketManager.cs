/*
 * Keeps one WebSocket to the game server and pairs each request with its reply. Initialize starts
 * a connection attempt held in connecting. Send copies and numbers the message, registers its
 * callback in pending, and waits on that attempt before writing. Receive reassembles each message
 * and queues the matching callback on mainThread, which MainThreadPump drains every frame. On
 * close or failure, connecting is cleared and every pending request gets an error callback, so
 * Initialize must run again before a Send can succeed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The game server's WebSocket (Globals.apiUrlHeader). Each message is one JSON text; Send adds a number "reqId" to
/// it, and the server echoes that "reqId" in its reply, which goes to that request's callback. Callbacks and events
/// run on the main thread, from the Update of a small DontDestroyOnLoad object.
/// </summary>
public static class SocketManager
{
	public static event Action OnSocketDisconnecting;

	/// <summary>
	/// Guards socket, connecting and onConnectedList, which the connect and receive tasks change
	/// off the main thread.
	/// </summary>
	static readonly object gate = new object();
	static ClientWebSocket socket;
	// The connection attempt under way or done: true once the socket is open. Null when there is none.
	static Task<bool> connecting;
	static readonly List<Action> onConnectedList = new List<Action>();
	/// <summary>
	/// TryRemove hands each callback out at most once, whether a reply, a failed send or the
	/// disconnect comes first.
	/// </summary>
	static readonly ConcurrentDictionary<int, Action<MiniJsonObject, bool>> pending = new ConcurrentDictionary<int, Action<MiniJsonObject, bool>>();
	/// <summary>
	/// ClientWebSocket allows only one send at a time, so concurrent SendAsync calls wait here.
	/// </summary>
	static readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
	static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
	static int lastReqId;
	static MainThreadPump pump;

	class MainThreadPump : MonoBehaviour
	{
		void Update()
		{
			Action action;
			while (mainThread.TryDequeue(out action))
			{
				action();
			}
		}
	}

	/// <summary>
	/// Connects, then calls onConnected; when already connected, calls it at once.
	/// </summary>
	public static void Initialize(Action onConnected)
	{
		CreatePump();
		bool connected;
		lock (gate)
		{
			connected = socket != null && socket.State == WebSocketState.Open;
			if (!connected)
			{
				if (onConnected != null)
					onConnectedList.Add(onConnected);
				// An attempt that is still running is shared, and the callback just waits in the
				// list; a finished one (failed, or its socket since closed) is replaced.
				if (connecting == null || connecting.IsCompleted)
					connecting = Connect(new ClientWebSocket());
			}
		}
		if (connected && onConnected != null)
			onConnected();
	}

	public static void Send(MiniJsonObject message, Action<MiniJsonObject, bool> callback)
	{
		CreatePump();
		int reqId = Interlocked.Increment(ref lastReqId);
		// Re-parsing makes a copy, so adding reqId leaves the caller's message unchanged.
		MiniJsonObject request = new MiniJsonObject(message.ToString());
		request.AddField("reqId", reqId);
		// Registered before sending so that a fast reply finds it.
		if (callback != null)
			pending[reqId] = callback;
		Task<bool> connection;
		lock (gate)
			connection = connecting;
		SendAsync(reqId, request.ToString(), connection);
	}

	static void CreatePump()
	{
		if (pump == null)
		{
			// Unity creates GameObjects only on the main thread, so Initialize and Send belong
			// there.
			GameObject go = new GameObject("SocketManager");
			pump = go.AddComponent<MainThreadPump>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
	}

	static async Task<bool> Connect(ClientWebSocket ws)
	{
		try
		{
			await ws.ConnectAsync(new Uri(Globals.apiUrlHeader), CancellationToken.None).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			// The queued onConnected callbacks stay in the list for a later successful attempt;
			// sends waiting on this attempt fail.
			ws.Dispose();
			mainThread.Enqueue(() => Debug.LogError("Socket connect to " + Globals.apiUrlHeader + " failed: " + e.Message));
			return false;
		}
		List<Action> callbacks;
		lock (gate)
		{
			socket = ws;
			callbacks = new List<Action>(onConnectedList);
			onConnectedList.Clear();
		}
		Receive(ws);
		mainThread.Enqueue(() =>
		{
			Debug.Log("Socket connected: " + Globals.apiUrlHeader);
			foreach (Action callback in callbacks)
			{
				// A screen left before the connection came up is not called back.
				if (!(callback.Target is UnityEngine.Object) || (UnityEngine.Object)callback.Target != null)
					callback();
			}
		});
		return true;
	}

	static async void SendAsync(int reqId, string text, Task<bool> connection)
	{
		try
		{
			if (connection == null || !await connection.ConfigureAwait(false))
				throw new WebSocketException("not connected");
			ClientWebSocket ws;
			lock (gate)
				ws = socket;
			if (ws == null)
				throw new WebSocketException("not connected");
			await sendLock.WaitAsync().ConfigureAwait(false);
			try
			{
				await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None).ConfigureAwait(false);
			}
			finally
			{
				sendLock.Release();
			}
		}
		catch (Exception e)
		{
			mainThread.Enqueue(() => Debug.LogError("Socket send failed: " + e.Message));
			Fail(reqId);
		}
	}

	static async void Receive(ClientWebSocket ws)
	{
		byte[] buffer = new byte[16 * 1024];
		List<byte> message = new List<byte>();
		try
		{
			while (ws.State == WebSocketState.Open)
			{
				WebSocketReceiveResult result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);
				if (result.MessageType == WebSocketMessageType.Close)
					break;
				for (int i = 0; i < result.Count; i++)
					message.Add(buffer[i]);
				// A 40 KB message read into the 16 KB buffer comes as, for example, 16, 16 and 8
				// KB, and is parsed only after the part marked EndOfMessage.
				if (!result.EndOfMessage)
					continue;
				MiniJsonObject reply = new MiniJsonObject(Encoding.UTF8.GetString(message.ToArray()));
				message.Clear();
				Action<MiniJsonObject, bool> callback;
				// A reply without reqId reads as 0, which Send never issues because ids start at
				// 1, so it is dropped.
				if (pending.TryRemove(reply.GetField("reqId", 0), out callback))
					mainThread.Enqueue(() => Deliver(callback, reply, false));
			}
		}
		catch (Exception e)
		{
			mainThread.Enqueue(() => Debug.Log("Socket receive ended: " + e.Message));
		}
		lock (gate)
		{
			// Only the socket this loop read from is cleared, so a newer connection is kept.
			if (socket == ws)
			{
				socket = null;
				connecting = null;
			}
		}
		ws.Dispose();
		// Each request still waiting gets an empty reply with isError true.
		foreach (int reqId in pending.Keys)
			Fail(reqId);
		mainThread.Enqueue(() =>
		{
			Debug.Log("Socket disconnected");
			if (OnSocketDisconnecting != null)
				OnSocketDisconnecting();
		});
	}

	static void Fail(int reqId)
	{
		Action<MiniJsonObject, bool> callback;
		if (pending.TryRemove(reqId, out callback))
			mainThread.Enqueue(() => Deliver(callback, new MiniJsonObject(), true));
	}

	static void Deliver(Action<MiniJsonObject, bool> callback, MiniJsonObject reply, bool isError)
	{
		// A reply for a screen that is gone (its object destroyed) is dropped.
		if (callback.Target is UnityEngine.Object && (UnityEngine.Object)callback.Target == null)
			return;
		callback(reply, isError);
	}
}
