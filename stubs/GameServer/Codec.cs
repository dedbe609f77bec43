// Stand-in for the game server: its wire format.
// Request: an HTTP POST whose body is a UTF-8 url-encoded form "key=value&key=value...": MsgId,
//   Sid (session id), Uid (user id), actionId, then the action's own fields.
// Reply: head = int32 total length (itself included), int32 status, int32 msgId, string description,
//   int32 actionId, string time; then the body, one record. A record is an int32 count of entries, each
//   a string name, a type byte (1 int32, 2 string, 3 DateTime as int64 ticks, 4 a list: int32 count
//   and that many records) and the value. Integers little-endian (the client uses BitConverter); strings an int32
//   byte length then UTF-8.
using System.Text;

namespace GameServer
{
    /// <summary>A reply record: named values (int, string, DateTime, List of Rec) in order.</summary>
    public class Rec : List<KeyValuePair<string, object>>
    {
        public void Add(string name, object value) { Add(new KeyValuePair<string, object>(name, value)); }
    }

    public static class Codec
    {
        public static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return form;
        }

        public static byte[] Encode(int status, int msgId, string description, int actionId, Rec body)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(0);
            w.Write(status);
            w.Write(msgId);
            WriteString(w, description);
            w.Write(actionId);
            WriteString(w, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            WriteRec(w, body);
            w.Flush();
            byte[] data = ms.ToArray();
            BitConverter.GetBytes(data.Length).CopyTo(data, 0);
            return data;
        }

        static void WriteRec(BinaryWriter w, Rec rec)
        {
            w.Write(rec.Count);
            foreach (var (name, value) in rec)
            {
                WriteString(w, name);
                switch (value)
                {
                    case int i: w.Write((byte)1); w.Write(i); break;
                    case string s: w.Write((byte)2); WriteString(w, s); break;
                    case DateTime d: w.Write((byte)3); w.Write(d.Ticks); break;
                    case List<Rec> list:
                        w.Write((byte)4);
                        w.Write(list.Count);
                        foreach (Rec r in list) WriteRec(w, r);
                        break;
                    default: throw new ArgumentException("cannot encode " + name);
                }
            }
        }

        static void WriteString(BinaryWriter w, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? "");
            w.Write(b.Length);
            w.Write(b);
        }
    }
}
