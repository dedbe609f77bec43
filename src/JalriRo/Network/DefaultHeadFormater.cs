/*
 * Parses incoming packets whose layout is a total length, then status code, message id,
 * description, action id and a time string, followed by the body bytes. Every int is four bytes
 * read by BitConverter in the machine's byte order. Every string is an int byte count followed by
 * that many UTF-8 bytes. Heartbeat packets are built separately through the shared NetWriter
 * instance.
 */
namespace JalriRo.Network
{
    using System;
    using System.Text;

    internal class DefaultHeadFormater : IHeadFormater
    {

        public bool TryParse(byte[] data, out PackageHead head, out byte[] bodyBytes)
        {
            bodyBytes = null;
            head = null;

            //包长
            int pos = 0;
            if (data == null || data.Length == 0)
            {
                return false;
            }
            int dataLen = GetInt(data, ref pos);

            // The leading int must equal the whole array length, so a packet that arrives short or
            // merged with another is rejected and head stays null.
            if (dataLen != data.Length)
            {
                return false;

            }
            head = new PackageHead();

            head.StatusCode = this.GetInt(data, ref pos);
            head.MsgId = this.GetInt(data, ref pos);
            head.Description = this.GetString(data, ref pos);
            head.ActionId = this.GetInt(data, ref pos);
            head.StrTime = this.GetString(data, ref pos);
            // Everything after the time string is body; for example, a 40-byte packet whose header
            // ends at position 28 yields a 12-byte body.
            int bodyLen = dataLen - pos;
            if (bodyLen > 0)
            {
                bodyBytes = new byte[bodyLen];
                Buffer.BlockCopy(data, pos, bodyBytes, 0, bodyLen);
            }
            else
            {
                bodyBytes = new byte[0];
            }
            return true;
        }

        public byte[] BuildHearbeatPackage()
        {
            NetWriter writer = NetWriter.Instance;
            writer.writeInt32("actionId", 1);

            byte[] data = writer.PostData();

            NetWriter.resetData();

            return data;
        }


        private string GetString(byte[] data, ref int pos)
        {
            string str = string.Empty;

            int strLen = this.GetInt(data, ref pos);
            // A length of zero or less yields an empty string, and pos advances only past the
            // four-byte prefix.
            if (strLen > 0)
            {
                str = Encoding.UTF8.GetString(data, pos, strLen);
                pos = pos + strLen;
            }

            return str;
        }

        private int GetInt(byte[] data, ref int pos)
        {
            int val = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            return val;
        }

    }
}
