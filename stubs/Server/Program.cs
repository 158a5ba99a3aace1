// Stand-in for the game's backend: the game server (WebSocket at "/", GameServer*.cs) and the Firebase project (FirebaseStore*.cs), in memory, on loopback.
using System.Net;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
string urls = builder.Configuration["urls"];
if (string.IsNullOrEmpty(urls))
	builder.WebHost.UseUrls(urls = "http://127.0.0.1:5080");
foreach (string url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
{
	string host = new Uri(url.Replace("*", "0.0.0.0").Replace("+", "0.0.0.0")).Host;
	if (host != "localhost" && !(IPAddress.TryParse(host, out IPAddress ip) && IPAddress.IsLoopback(ip)))
	{
		Console.Error.WriteLine("The backend stand-in listens on loopback only, not on " + url);
		return 1;
	}
}

GameServer.OfferPercent = builder.Configuration.GetValue("offer", 0);
GameServer.GiftCoins = builder.Configuration.GetValue("gift", 0);
WebApplication app = builder.Build();
app.UseWebSockets();
FirebaseStore.MapEndpoints(app);
app.Map("/", (RequestDelegate)GameServer.Serve);
app.Run();
return 0;
