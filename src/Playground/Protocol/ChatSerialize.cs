/*
 * Builds request buffers for the chat protocol, each allocated at its exact final size and filled
 * field by field with a running offset. Every request starts with the same header: a 2-byte length
 * that counts all bytes after itself, the 2-byte protocol version, 16 bytes left as zeros, and the
 * 2-byte request type. All but the two message senders then carry a caller-chosen request number;
 * NamedMessage and PrivateMessage carry a 4-byte expiry in that place instead. Variable fields are
 * written as a 2-byte byte count followed by UTF-8 text or raw data, and the channel and room
 * wrappers delegate to NamedMessage and GetNamedMessages, changing only the request type.
 */
namespace Playground.Protocol
{
    using Playground.Utils;
    using System;
    using System.Text;

    public static class ChatSerialize
    {
        /// <summary>
        /// Written into bytes 2 and 3 of every request header; it is a static field, not a
        /// constant, so every request built afterwards uses its current value.
        /// </summary>
        private static ushort ChatProtocolversion = 1;
        /// <summary>
        /// Logout is only the header plus request number: 2 length + 2 version + 16 zero bytes + 2
        /// type + 2 request number = 24 bytes, and the length field stores 22 because it excludes
        /// its own two bytes.
        /// </summary>
        private const ushort logoutBufferSize = 0x18;
        private const ushort logoutMsgSize = 0x16;
        /// <summary>
        /// The plain private-message fetch has the same 24-byte shape as logout, so its sizes equal
        /// the logout constants.
        /// </summary>
        private const ushort pmBufferSize = 0x18;
        private const ushort pmMsgLen = 0x16;

        /// <summary>
        /// Sends to a channel by name; the layout is built by NamedMessage with SEND_CM as the
        /// type.
        /// </summary>
        public static byte[] ChannelMessage(string channel, string text, byte[] data, int expires) => 
            NamedMessage((ushort)ChatReqType.SEND_CM, channel, text, data, expires);

        public static byte[] GetChannelMembers(ushort reqNumber, string channel)
        {
            // A null channel throws from GetBytes before any buffer is allocated.
            byte[] bytes = Encoding.UTF8.GetBytes(channel);
            ushort count = (ushort) bytes.Length;
            // 26 fixed bytes (24-byte header with request number plus the 2-byte name length) plus
            // the name. For channel "lobby" this gives 26 + 5 = 31 bytes, with 29 stored in the
            // length field; the size fits a ushort only while the name stays under 65510 bytes.
            ushort size = (ushort) (0x1a + count);
            byte[] dst = new byte[size];
            int srcOffset = 0;
            ushort msgLen = (ushort) (size - 2);
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(msgLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            // The 16 bytes after the version are never written and stay zero from the array
            // allocation.
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes((ushort) ChatReqType.CHANNEL_MEMBERS), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(reqNumber), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(count), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(bytes, 0, dst, srcOffset, count);
            srcOffset += count;
            return dst;
        }

        public static byte[] GetChannelMessages(ushort reqNumber, string channel) => 
            GetNamedMessages(reqNumber, (ushort)ChatReqType.GET_CM, channel);

        /// <summary>
        /// Shared by GetChannelMessages and GetRoomMessages; the layout matches GetChannelMembers,
        /// with the request type supplied by the caller.
        /// </summary>
        public static byte[] GetNamedMessages(ushort reqNumber, ushort type, string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name);
            ushort count = (ushort) bytes.Length;
            ushort size = (ushort) (0x1a + count);
            byte[] dst = new byte[size];
            int srcOffset = 0;
            ushort msgLen = (ushort) (size - 2);
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(msgLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(type), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(reqNumber), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(count), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(bytes, 0, dst, srcOffset, count);
            srcOffset += count;
            return dst;
        }

        public static byte[] GetPrivateMessages(ushort reqNumber)
        {
            // Fixed 24-byte request with no body after the request number.
            byte[] dst = new byte[pmBufferSize];
            int srcOffset = 0;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(pmMsgLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes((ushort) ChatReqType.GET_PM), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(reqNumber), 0, dst, srcOffset, 2);
            srcOffset += 2;
            return dst;
        }

        public static byte[] GetPrivateMessages(long from, ushort reqNumber)
        {
            // 32 bytes: the 24-byte header with request number plus the 8-byte sender key, so the
            // length field holds 30.
            byte[] dst = new byte[0x20];
            int srcOffset = 0;
            ushort msgLen = 30;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(msgLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes((ushort) ChatReqType.GET_PM_FROM), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(reqNumber), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(from), 0, dst, srcOffset, 8);
            srcOffset += 8;
            return dst;
        }

        public static byte[] GetRoomMembers(ushort reqNumber, string room)
        {
            // Same layout as GetChannelMembers; only the request type differs.
            byte[] bytes = Encoding.UTF8.GetBytes(room);
            ushort count = (ushort) bytes.Length;
            ushort size = (ushort) (0x1a + count);
            byte[] dst = new byte[size];
            int srcOffset = 0;
            ushort msgLen = (ushort) (size - 2);
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(msgLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes((ushort) ChatReqType.ROOM_MEMBERS), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(reqNumber), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(count), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(bytes, 0, dst, srcOffset, count);
            srcOffset += count;
            return dst;
        }

        public static byte[] GetRoomMessages(ushort reqNumber, string room) => 
            GetNamedMessages(reqNumber, (ushort)ChatReqType.GET_RM, room);

        public static byte[] Login(ushort reqNumber, long gKey, long pKey, string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name);
            short nameLen = (short) bytes.Length;
            // 50 fixed bytes: 24-byte header with request number, two 8-byte keys, 8 reserved
            // bytes and the 2-byte name length. A 4-byte name gives 54 bytes, with 52 in the
            // length field.
            ushort size = (ushort) (0x32 + nameLen);
            byte[] dst = new byte[size];
            int srcOffset = 0;
            ushort msgLen = (ushort) (size - 2);
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(msgLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes((ushort) ChatReqType.LOGIN), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(reqNumber), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(gKey), 0, dst, srcOffset, 8);
            srcOffset += 8;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(pKey), 0, dst, srcOffset, 8);
            srcOffset += 8;
            // These 8 bytes are skipped and stay zero.
            srcOffset += 8;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(nameLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(bytes, 0, dst, srcOffset, nameLen);
            srcOffset += nameLen;
            return dst;
        }

        public static byte[] Logout(ushort reqNumber)
        {
            byte[] dst = new byte[logoutBufferSize];
            int srcOffset = 0;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(logoutMsgSize), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes((ushort) ChatReqType.LOGOUT), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(reqNumber), 0, dst, srcOffset, 2);
            srcOffset += 2;
            return dst;
        }

        /// <summary>
        /// After the header comes a 4-byte expiry instead of a request number, then the target
        /// name, text and data, each behind a 2-byte length. Name must not be null since it goes
        /// straight to GetBytes; text and data may be null and are then sent as zero lengths.
        /// </summary>
        public static byte[] NamedMessage(ushort type, string name, string text, byte[] data, int expires)
        {
            ushort count = 0;
            if (data != null)
            {
                count = (ushort) data.Length;
            }
            ushort textLen = 0;
            byte[] bytes = null;
            if (text != null)
            {
                bytes = Encoding.UTF8.GetBytes(text);
                textLen = (ushort) bytes.Length;
            }
            byte[] nameBytes = Encoding.UTF8.GetBytes(name);
            ushort nameLen = (ushort) nameBytes.Length;
            // 28 fixed bytes are header (22), expiry (4) and name length (2); the two added 2s are
            // the text and data length fields. For name "room", text "hi" and no data: 28 + 4 + 2
            // + 2 + 2 + 0 = 38 bytes, with 36 stored as the length.
            ushort size = (ushort) (0x1c + nameLen + 2 + textLen + 2 + count);
            byte[] dst = new byte[size];
            int srcOffset = 0;
            ushort msgLen = (ushort) (size - 2);
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(msgLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(type), 0, dst, srcOffset, 2);
            srcOffset += 2;
            // expires is an int, so four bytes are copied here.
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(expires), 0, dst, srcOffset, 4);
            srcOffset += 4;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(nameLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(nameBytes, 0, dst, srcOffset, nameLen);
            srcOffset += nameLen;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(textLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            // Skipped for null or empty text, when bytes may be null; the zero length field
            // written above still marks the text as empty.
            if (textLen > 0)
            {
                Buffer.BlockCopy(bytes, 0, dst, srcOffset, textLen);
                srcOffset += textLen;
            }
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(count), 0, dst, srcOffset, 2);
            srcOffset += 2;
            if (data != null)
            {
                Buffer.BlockCopy(data, 0, dst, srcOffset, count);
                srcOffset += count;
            }
            return dst;
        }

        public static byte[] PrivateMessage(long toKey, string text, byte[] data, int expires)
        {
            ushort count = 0;
            if (data != null)
            {
                count = (ushort) data.Length;
            }
            ushort textLen = 0;
            byte[] bytes = null;
            if (text != null)
            {
                bytes = Encoding.UTF8.GetBytes(text);
                textLen = (ushort) bytes.Length;
            }
            // 36 fixed bytes are header (22), expiry (4), recipient key (8) and text length (2);
            // the extra 2 is the data length field. Text "hi" with no data gives 36 + 2 + 2 + 0 =
            // 40 bytes.
            ushort size = (ushort) (0x24 + textLen + 2 + count);
            byte[] dst = new byte[size];
            int srcOffset = 0;
            ushort msgLen = (ushort) (size - 2);
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(msgLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes((ushort) ChatReqType.SEND_PM), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(expires), 0, dst, srcOffset, 4);
            srcOffset += 4;
            // The recipient is addressed by its 8-byte key rather than by a name.
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(toKey), 0, dst, srcOffset, 8);
            srcOffset += 8;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(textLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            if (textLen > 0)
            {
                Buffer.BlockCopy(bytes, 0, dst, srcOffset, textLen);
                srcOffset += textLen;
            }
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(count), 0, dst, srcOffset, 2);
            srcOffset += 2;
            if (data != null)
            {
                Buffer.BlockCopy(data, 0, dst, srcOffset, count);
                srcOffset += count;
            }
            return dst;
        }

        public static byte[] RoomJoin(ushort reqNumber, string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name);
            short nameLen = (short) bytes.Length;
            // Same 26-byte fixed part and layout as GetChannelMembers, with ROOM_JOIN as the type;
            // the name length is held as a short and copied as two bytes.
            ushort size = (ushort) (0x1a + nameLen);
            byte[] dst = new byte[size];
            int srcOffset = 0;
            ushort msgLen = (ushort) (size - 2);
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(msgLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes((ushort) ChatReqType.ROOM_JOIN), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(reqNumber), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(nameLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(bytes, 0, dst, srcOffset, nameLen);
            srcOffset += nameLen;
            return dst;
        }

        public static byte[] RoomLeave(ushort reqNumber, string name)
        {
            // Identical to RoomJoin apart from the ROOM_LEAVE type.
            byte[] bytes = Encoding.UTF8.GetBytes(name);
            short nameLen = (short) bytes.Length;
            ushort size = (ushort) (0x1a + nameLen);
            byte[] dst = new byte[size];
            int srcOffset = 0;
            ushort msgLen = (ushort) (size - 2);
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(msgLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(ChatProtocolversion), 0, dst, srcOffset, 2);
            srcOffset += 2;
            srcOffset += 0x10;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes((ushort) ChatReqType.ROOM_LEAVE), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(reqNumber), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(Playground.Utils.Convert.GetBytes(nameLen), 0, dst, srcOffset, 2);
            srcOffset += 2;
            Buffer.BlockCopy(bytes, 0, dst, srcOffset, nameLen);
            srcOffset += nameLen;
            return dst;
        }

        /// <summary>
        /// Sends to a room by name through the same NamedMessage layout as channel messages, with
        /// SEND_RM as the type.
        /// </summary>
        public static byte[] RoomMessage(string roomName, string text, byte[] data, int expires) => 
            NamedMessage((ushort)ChatReqType.SEND_RM, roomName, text, data, expires);
    }
}
