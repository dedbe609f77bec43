// Stand-in for the game server: the console program. Port: the first argument, else the port of
// GAME_SERVER (host:port, the setting the game reads), else 10002. Listens on 127.0.0.1 until stopped.
string setting = Environment.GetEnvironmentVariable("GAME_SERVER");
int port = args.Length > 0 ? int.Parse(args[0])
    : !string.IsNullOrEmpty(setting) && setting.Contains(':') ? int.Parse(setting.Substring(setting.LastIndexOf(':') + 1))
    : 10002;
var server = new GameServer.Server();
server.Start(port);
Console.WriteLine("game server stand-in listening on 127.0.0.1:" + server.Port);
Thread.Sleep(Timeout.Infinite);
