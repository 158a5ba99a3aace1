// Stand-in for the game's own server (reference/protocol.md section 1): the WebSocket wire and the records it keeps.
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Wire, at ws://HOST:PORT/ : each client message is one JSON text object whose "type" names the request. The client
/// (src/SocketManager.cs) adds a number "reqId" to every message, and the reply to it is one JSON text object carrying
/// the same "reqId", so that the client hands each reply to that request's callback. A connection's messages are
/// answered one at a time, in order. Every reply has "errorcode": "0" done, "1" refused (then "msg" says why), "2" the
/// accessToken is not the account's current one (the account has logged in again since); and "data", an object.
/// Records live in memory for the life of the process; everything is under one lock.
/// </summary>
public static partial class GameServer
{
	public static async Task Serve(HttpContext ctx)
	{
		if (!ctx.WebSockets.IsWebSocketRequest)
		{
			ctx.Response.StatusCode = 400;
			await ctx.Response.WriteAsync("The game server speaks WebSocket here.");
			return;
		}
		using WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync();
		// The connection ends when the client goes or the server stops.
		using CancellationTokenSource end = CancellationTokenSource.CreateLinkedTokenSource(ctx.RequestAborted,
			ctx.RequestServices.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping);
		// Users that this connection put into a waiting room: they leave it when the connection ends.
		HashSet<string> matchmaking = new HashSet<string>();
		byte[] buffer = new byte[16 * 1024];
		MemoryStream message = new MemoryStream();
		try
		{
			while (ws.State == WebSocketState.Open)
			{
				WebSocketReceiveResult result = await ws.ReceiveAsync(buffer, end.Token);
				if (result.MessageType == WebSocketMessageType.Close)
				{
					await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
					break;
				}
				message.Write(buffer, 0, result.Count);
				if (!result.EndOfMessage)
					continue;
				string text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
				message.SetLength(0);
				string reply = Handle(text, matchmaking);
				await ws.SendAsync(Encoding.UTF8.GetBytes(reply), WebSocketMessageType.Text, true, end.Token);
			}
		}
		catch (WebSocketException) { }
		catch (OperationCanceledException) { }
		finally
		{
			lock (gate)
				foreach (string uid in matchmaking)
					LeaveWaitingRoom(uid, null);
		}
	}

	/// <summary>One request text in, one reply text out.</summary>
	static string Handle(string text, HashSet<string> matchmaking)
	{
		JsonObject request;
		try { request = JsonNode.Parse(text) as JsonObject; }
		catch (JsonException) { request = null; }
		if (request == null)
			return Refuse("The request is not a JSON object.").ToJsonString();

		string type = Text(request, "type");
		JsonObject reply;
		lock (gate)
		{
			switch (type)
			{
				case "GUEST_LOGIN": reply = GuestLogin(request); break;
				case "REGISTRATION_WITH_FB": reply = FacebookLogin(request); break;
				case "REGISTRATION_WITH_EP": reply = EmailSignUp(request); break;
				case "USER_DETAILS": reply = UserDetails(request); break;
				case "CHANGE_PASSWORD": reply = ChangePassword(request); break;
				case "GET_PICKUP_TIME": reply = PickupTime(request); break;
				case "UPDATE_PICKUP_TIME": reply = UpdatePickupTime(request); break;
				case "MATCH_MAKING": reply = MatchMaking(request, matchmaking); break;
				case "STOP_MATCHMAKING": reply = StopMatchMaking(request); break;
				case "ADDTS": reply = AddTimestamp(request); break;
				case "GAME_START": reply = GameStart(request); break;
				case "GAME_END": reply = GameEnd(request); break;
				case "USER_GAME_ANALYTICS": reply = GameAnalytics(request); break;
				default: reply = Refuse("Unknown request type: " + type); break;
			}
		}
		if (request["reqId"] != null)
			reply["reqId"] = request["reqId"].DeepClone();
		return reply.ToJsonString();
	}

	static JsonObject Done(JsonObject data)
	{
		return new JsonObject { ["errorcode"] = "0", ["data"] = data ?? new JsonObject() };
	}

	static JsonObject Refuse(string msg)
	{
		return new JsonObject { ["errorcode"] = "1", ["msg"] = msg, ["data"] = new JsonObject() };
	}

	static JsonObject Stale()
	{
		return new JsonObject { ["errorcode"] = "2", ["msg"] = "You have logged in with different device!", ["data"] = new JsonObject() };
	}

	/// <summary>A field as text: strings as they are, numbers and booleans as their JSON text, absent as "".</summary>
	static string Text(JsonObject o, string key)
	{
		JsonNode node = o[key];
		if (node is JsonValue value)
			return value.TryGetValue(out string s) ? s : value.ToJsonString();
		return "";
	}

	static long NowMs()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}
}
