/*
 * Reads chat records out of a received byte array, each method starting at the caller's offset and
 * moving it past every byte it consumes so reads can be chained across one buffer. Player is the
 * basic unit; NamedMessage reads a player and then the message body, and the three list readers
 * read a 16-bit count and call the single-item readers that many times. Lengths come before their
 * strings or payloads, and a zero length yields null rather than an empty value.
 */
namespace Playground.Protocol
{
    using Playground.Utils;
    using System;
    using System.Text;

    public static class ChatDeserialize
    {
        public static ChatMsg NamedMessage(byte[] data, bool isEcho, ref int offset)
        {
            // The sender record comes first; Player advances offset past its key and name.
            ChatPlayer sender = Player(data, ref offset);
            ushort textLen = Playground.Utils.Convert.ToUInt16(data, offset);
            offset += 2;
            string text = null;
            // A zero text length leaves Text null; the offset still moves by the length either
            // way.
            if (textLen > 0)
            {
                text = Encoding.UTF8.GetString(data, offset, textLen);
            }
            offset += textLen;
            ushort dataLen = Playground.Utils.Convert.ToUInt16(data, offset);
            offset += 2;
            byte[] payload = null;
            if (dataLen > 0)
            {
                payload = new byte[dataLen];
                Buffer.BlockCopy(data, offset, payload, 0, (int) dataLen);
            }
            offset += dataLen;
            // Two 8-byte fields close the message. For sender name "ann", text "hi" and no data,
            // the whole message takes 8+2+3+2+2+2+8+8 = 35 bytes.
            ulong time = Playground.Utils.Convert.ToULong(data, offset);
            offset += 8;
            ulong expires = Playground.Utils.Convert.ToULong(data, offset);
            offset += 8;
            return new ChatMsg { 
                Player = sender,
                Text = text,
                Data = payload,
                Time = time,
                Expires = expires,
                IsEcho = isEcho
            };
        }

        public static ChatMsg[] NamedMessages(byte[] data, ref int offset)
        {
            ushort count = Playground.Utils.Convert.ToUInt16(data, offset);
            offset += 2;
            // The two bytes after the count are skipped unread.
            offset += 2;
            ChatMsg[] msgArray = null;
            // A zero count returns null, not an empty array, so callers must check for null.
            if (count > 0)
            {
                msgArray = new ChatMsg[count];
                for (int i = 0; i < count; i++)
                {
                    msgArray[i] = NamedMessage(data, false, ref offset);
                }
            }
            return msgArray;
        }

        public static ChatPlayer Player(byte[] data, ref int offset)
        {
            // Layout: 8-byte key, 2-byte name length, then that many UTF-8 bytes; an empty name
            // gives a null name.
            long key = Playground.Utils.Convert.ToLong(data, offset);
            offset += 8;
            ushort nameLen = Playground.Utils.Convert.ToUInt16(data, offset);
            offset += 2;
            string str = null;
            if (nameLen > 0)
            {
                str = Encoding.UTF8.GetString(data, offset, nameLen);
            }
            offset += nameLen;
            return new ChatPlayer(str, key);
        }

        public static ChatPlayer[] Players(byte[] data, ref int offset)
        {
            ushort count = Playground.Utils.Convert.ToUInt16(data, offset);
            offset += 2;
            offset += 2;
            ChatPlayer[] playerArray = null;
            if (count > 0)
            {
                playerArray = new ChatPlayer[count];
                for (int i = 0; i < count; i++)
                {
                    playerArray[i] = Player(data, ref offset);
                }
            }
            return playerArray;
        }

        public static ChatMsg[] PrivateMessages(byte[] data, ref int offset)
        {
            ushort count = Playground.Utils.Convert.ToUInt16(data, offset);
            offset += 2;
            offset += 2;
            ChatMsg[] msgArray = null;
            if (count > 0)
            {
                msgArray = new ChatMsg[count];
                for (int i = 0; i < count; i++)
                {
                    // Each private message is preceded by two extra bytes, which are skipped
                    // before the message itself is read.
                    offset += 2;
                    msgArray[i] = NamedMessage(data, false, ref offset);
                }
            }
            return msgArray;
        }
    }
}
