using System;
using System.Text;

/// <summary>
/// 数据读取: reads a reply body into an ActionResult. A record is an int32 count of entries; each
/// entry is a string name, a type byte (1 int32, 2 string, 3 DateTime as int64 ticks, 4 a list: int32
/// count, then that many records) and the value. Numbers use BitConverter and strings an int32 length
/// then UTF-8, as in the head.
/// </summary>
public class NetReader
{
    private byte[] data;
    private int pos;

    public NetReader(byte[] data)
    {
        this.data = data;
    }

    public ActionResult ReadResult()
    {
        ActionResult result = new ActionResult();
        int count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            string name = ReadString();
            byte type = data[pos++];
            result[name] = ReadValue(type);
        }
        return result;
    }

    private object ReadValue(byte type)
    {
        switch (type)
        {
            case 1:
                return ReadInt();
            case 2:
                return ReadString();
            case 3:
                long ticks = BitConverter.ToInt64(data, pos);
                pos += 8;
                return new DateTime(ticks);
            case 4:
                ActionResult[] records = new ActionResult[ReadInt()];
                for (int i = 0; i < records.Length; i++)
                {
                    records[i] = ReadResult();
                }
                return records;
            default:
                throw new FormatException("unknown value type " + type);
        }
    }

    private int ReadInt()
    {
        int value = BitConverter.ToInt32(data, pos);
        pos += 4;
        return value;
    }

    private string ReadString()
    {
        int len = ReadInt();
        string str = Encoding.UTF8.GetString(data, pos, len);
        pos += len;
        return str;
    }
}
