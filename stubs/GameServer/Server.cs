// Stand-in for the game server: a minimal HTTP server on 127.0.0.1 that answers the game's actions
// (see Codec for the format, Dispatcher for the actions). Tests use it in-process: Start(0) picks a
// free port and returns it, MarkOrderPaid(orderId) is the only way an order becomes paid, Stop().
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
    public class Server
    {
        public readonly State State = new State();
        readonly Dispatcher dispatcher;
        TcpListener listener;

        public Server() { dispatcher = new Dispatcher(State); }

        public int Port { get; private set; }

        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(Accept);
            return Port;
        }

        public void Stop() => listener.Stop();

        public bool MarkOrderPaid(string orderId)
        {
            lock (State)
            {
                if (!State.Orders.TryGetValue(orderId, out var order)) return false;
                order.Paid = true;
                return true;
            }
        }

        async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException) { return; }
                _ = Serve(client);
            }
        }

        async Task Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var buffer = new MemoryStream();
                var chunk = new byte[8192];
                int headEnd = -1, length = 0;
                while (headEnd < 0 || buffer.Length < headEnd + length)
                {
                    int n = await stream.ReadAsync(chunk, 0, chunk.Length);
                    if (n == 0) return;
                    buffer.Write(chunk, 0, n);
                    if (headEnd >= 0) continue;
                    string text = Encoding.ASCII.GetString(buffer.GetBuffer(), 0, (int)buffer.Length);
                    int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (end < 0) continue;
                    headEnd = end + 4;
                    foreach (string line in text.Substring(0, end).Split("\r\n"))
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                }
                var form = Codec.ParseForm(Encoding.UTF8.GetString(buffer.GetBuffer(), headEnd, length));
                int.TryParse(form.GetValueOrDefault("actionId"), out int actionId);
                int.TryParse(form.GetValueOrDefault("MsgId"), out int msgId);
                (int Status, string Description, Rec Body) reply;
                lock (State) reply = dispatcher.Handle(actionId, form);
                Console.WriteLine($"action {actionId} user {form.GetValueOrDefault("Uid")}: status {reply.Status}");
                byte[] data = Codec.Encode(reply.Status, msgId, reply.Description, actionId, reply.Body);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: "
                    + data.Length + "\r\nConnection: close\r\n\r\n");
                await stream.WriteAsync(head);
                await stream.WriteAsync(data);
            }
        }
    }
}
