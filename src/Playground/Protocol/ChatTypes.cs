// Generated from Protocol/Protocol.thrift (Thrift 0.9 C# style): keep the two in step.

using System.Collections.Generic;
using Thrift.Protocol;

namespace Playground.Protocol
{
    // Chat socket message types (sent as i16).
    public enum ChatType
    {
        /// <summary>
        /// Request codes run from 1 to 12. Each response below equals its request plus 100:
        /// CHAT_REQ_LOGIN 2 pairs with CHAT_RSP_LOGIN 102, and CHAT_REQ_COMMAND 12 with
        /// CHAT_RSP_COMMAND 112. Subtracting 100 from any value from 101 to 112 gives the request
        /// value with the matching name.
        /// </summary>
        CHAT_REQ_PING = 1,
        CHAT_REQ_LOGIN = 2,
        CHAT_REQ_LOGOUT = 3,
        CHAT_REQ_CHANNEL_JOIN = 4,
        CHAT_REQ_CHANNEL_LEAVE = 5,
        CHAT_REQ_CHANNEL_MEMBERS = 6,
        CHAT_REQ_CHANNEL_MESSAGES = 7,
        CHAT_REQ_CHANNEL_SEND_MESSAGE = 8,
        CHAT_REQ_PRIVATE_MESSAGES = 9,
        CHAT_REQ_PRIVATE_MESSAGES_FROM_PLAYER = 10,
        CHAT_REQ_PRIVATE_SEND_MESSAGE = 11,
        /// <summary>
        /// CHAT_REQ_COMMAND is the last request code. A new request would take 13 and its response
        /// 113 to keep the plus-100 pairing.
        /// </summary>
        CHAT_REQ_COMMAND = 12,
        /// <summary>
        /// CHAT_PONG does not follow the RSP naming, but it still sits at 1 + 100 beside
        /// CHAT_REQ_PING.
        /// </summary>
        CHAT_PONG = 101,
        CHAT_RSP_LOGIN = 102,
        CHAT_RSP_LOGOUT = 103,
        CHAT_RSP_CHANNEL_JOIN = 104,
        CHAT_RSP_CHANNEL_LEAVE = 105,
        CHAT_RSP_CHANNEL_MEMBERS = 106,
        CHAT_RSP_CHANNEL_MESSAGES = 107,
        CHAT_RSP_CHANNEL_SEND_MESSAGE = 108,
        CHAT_RSP_PRIVATE_MESSAGES = 109,
        CHAT_RSP_PRIVATE_MESSAGES_FROM_PLAYER = 110,
        CHAT_RSP_PRIVATE_SEND_MESSAGE = 111,
        CHAT_RSP_COMMAND = 112,
        /// <summary>
        /// The 201 to 204 block has no REQ or RSP partner with a matching name. Each value shares
        /// its suffix with a ChatMsg struct further down, such as CHAT_MSG_CHANNEL_JOIN and
        /// ChatMsgChannelJoin.
        /// </summary>
        CHAT_MSG_CHANNEL_JOIN = 201,
        CHAT_MSG_CHANNEL_LEAVE = 202,
        CHAT_MSG_CHANNEL_MESSAGES = 203,
        /// <summary>
        /// 204 is the largest value here and sits well inside the signed 16-bit range of -32768 to
        /// 32767 used on the wire. Any value added later must also stay inside that range.
        /// </summary>
        CHAT_MSG_PRIVATE_MESSAGES = 204
    }

    // What Protocol.Chat raises to its listeners (not on the wire).
    public enum ChatEvent
    {
        /// <summary>
        /// Seven values from 1 to 7: a join and an exit for rooms and for channels, then one
        /// message event each for room, channel and private traffic.
        /// </summary>
        ROOM_JOIN = 1,
        ROOM_EXIT = 2,
        CHANNEL_JOIN = 3,
        CHANNEL_EXIT = 4,
        ROOM_MESSAGE = 5,
        CHANNEL_MESSAGE = 6,
        PRIVATE_MESSAGE = 7
    }

    public partial class ChatChannelMessage : TBase
    {
        /// <summary>
        /// Field IDs 1 to 9 follow the order of these properties. Read matches on both ID and wire
        /// type. A peer that sends a field under another ID or type has it skipped, and the
        /// property here keeps its existing value.
        /// </summary>
        public long GKey { get; set; }
        public long PKey { get; set; }
        public string PName { get; set; }
        public string Channel { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Payload bytes travel under Thrift's string type. For that reason Read and Write both tag
        /// field 6 as TType.String while using ReadBinary and WriteBinary for the value.
        /// </summary>
        public byte[] Data { get; set; }
        /// <summary>
        /// Timestamp and Expires are signed 64-bit. Write always emits them, so an unset value
        /// arrives as 0 and cannot be told apart from an explicit 0.
        /// </summary>
        public long Timestamp { get; set; }
        public long Expires { get; set; }
        /// <summary>
        /// IsRoom is field 9 and is always written, so a receiver cannot tell false from never set.
        /// </summary>
        public bool IsRoom { get; set; }

        /// <summary>
        /// Empty constructor that the list and nested-struct readers below call before Read, for
        /// example in ChatRspChannelMessages.Read and ChatReqChannelSendMessage.Read.
        /// </summary>
        public ChatChannelMessage()
        {
        }

        /// <summary>
        /// Reads field headers in a loop until the Stop marker, so fields may arrive in any order
        /// or be missing. Read never clears properties first. A field absent from the stream leaves
        /// its property at whatever value it already held, so reading twice into one instance can
        /// mix data from two messages.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                // Each iteration consumes one field header. Its Type and ID decide whether the
                // value that follows is read into a property or skipped.
                TField field = iprot.ReadFieldBegin();
                // The Stop type marks the end of this struct's fields and is the only way out of
                // the loop.
                if (field.Type == TType.Stop)
                {
                    break;
                }
                // Dispatch uses only the numeric field ID. The field names that Write passes to
                // TField play no part in matching.
                switch (field.ID)
                {
                    case 1:
                        // Each case checks the wire type before reading. A matching ID with an
                        // unexpected type is skipped as a whole value rather than read as the
                        // wrong type, which would leave the stream misaligned for every later
                        // field.
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            PName = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    // Channel is field 4 here, and ChatReqChannelJoin also uses 4 for Channel.
                    // ChatReqChannelLeave and ChatReqChannelMessages use 3 for it, so IDs cannot
                    // be carried from one struct to another.
                    case 4:
                        if (field.Type == TType.String)
                            Channel = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 5:
                        if (field.Type == TType.String)
                            Text = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 6:
                        if (field.Type == TType.String)
                            Data = iprot.ReadBinary();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 7:
                        if (field.Type == TType.I64)
                            Timestamp = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 8:
                        if (field.Type == TType.I64)
                            Expires = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    // On a fresh instance with no field 9 in the stream, IsRoom reads as false.
                    case 9:
                        if (field.Type == TType.Bool)
                            IsRoom = iprot.ReadBool();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    // IDs outside 1 to 9 go to TProtocolUtil.Skip. It consumes the full value of
                    // the given type, including nested structs and collections, and leaves the
                    // stream at the next field header.
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                // Runs after every case, whether the field was read or skipped, so each
                // ReadFieldBegin is paired with exactly one ReadFieldEnd.
                iprot.ReadFieldEnd();
            }
            // When this struct is nested inside another, returning here leaves the stream just
            // past it. The caller's own loop then continues with its next field header.
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes fields in ascending ID order. The four 64-bit fields and IsRoom are always
        /// written; PName, Channel, Text and Data are written only when non-null. A receiver
        /// therefore sees null for an omitted string but an empty string for one set to empty.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            // Every Write in this file opens with WriteStructBegin and closes with WriteFieldStop,
            // then WriteStructEnd. The Read loops rely on that Stop to exit.
            oprot.WriteStructBegin(new TStruct("ChatChannelMessage"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            // A null PName writes nothing for ID 3. The reader then leaves PName at its prior
            // value, which is null on a fresh instance.
            if (PName != null)
            {
                oprot.WriteFieldBegin(new TField("PName", TType.String, 3));
                oprot.WriteString(PName);
                oprot.WriteFieldEnd();
            }
            if (Channel != null)
            {
                oprot.WriteFieldBegin(new TField("Channel", TType.String, 4));
                oprot.WriteString(Channel);
                oprot.WriteFieldEnd();
            }
            if (Text != null)
            {
                oprot.WriteFieldBegin(new TField("Text", TType.String, 5));
                oprot.WriteString(Text);
                oprot.WriteFieldEnd();
            }
            // Data is tagged TType.String to match the reader's type check for field 6. Any other
            // tag would make the reader skip the payload.
            if (Data != null)
            {
                oprot.WriteFieldBegin(new TField("Data", TType.String, 6));
                oprot.WriteBinary(Data);
                oprot.WriteFieldEnd();
            }
            // Value-type fields have no null case and go out unconditionally.
            oprot.WriteFieldBegin(new TField("Timestamp", TType.I64, 7));
            oprot.WriteI64(Timestamp);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Expires", TType.I64, 8));
            oprot.WriteI64(Expires);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("IsRoom", TType.Bool, 9));
            oprot.WriteBool(IsRoom);
            oprot.WriteFieldEnd();
            // The Stop marker ends the field list. Without it, the reader's loop would treat the
            // next bytes as another field header.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatPrivateMessage : TBase
    {
        /// <summary>
        /// Shares IDs 1, 5, 6, 7 and 8 with ChatChannelMessage for GKey, Text, Data, Timestamp and
        /// Expires. It uses 2 and 3 for the sender and receiver keys and 4 for the sender name, and
        /// has neither Channel nor IsRoom.
        /// </summary>
        public long GKey { get; set; }
        public long PKeySender { get; set; }
        public long PKeyReceiver { get; set; }
        /// <summary>
        /// Only the sender's name travels; the receiver is identified by PKeyReceiver alone.
        /// </summary>
        public string PNameSender { get; set; }
        public string Text { get; set; }
        public byte[] Data { get; set; }
        public long Timestamp { get; set; }
        public long Expires { get; set; }

        public ChatPrivateMessage()
        {
        }

        /// <summary>
        /// Handles IDs 1 to 8 and skips anything else. As with the channel message, absent fields
        /// leave properties unchanged rather than reset.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKeySender = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    // Field 3 is a second I64 key here, where ChatChannelMessage has a string. The
                    // type check keeps a mismatched payload from being read into PKeyReceiver.
                    case 3:
                        if (field.Type == TType.I64)
                            PKeyReceiver = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.String)
                            PNameSender = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 5:
                        if (field.Type == TType.String)
                            Text = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    // The binary payload is checked against TType.String, the type Write uses for
                    // it.
                    case 6:
                        if (field.Type == TType.String)
                            Data = iprot.ReadBinary();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 7:
                        if (field.Type == TType.I64)
                            Timestamp = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 8:
                        if (field.Type == TType.I64)
                            Expires = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Always writes GKey, PKeySender and PKeyReceiver, even when 0. PNameSender, Text and Data
        /// follow only when non-null, then Timestamp and Expires always.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatPrivateMessage"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKeySender", TType.I64, 2));
            oprot.WriteI64(PKeySender);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKeyReceiver", TType.I64, 3));
            oprot.WriteI64(PKeyReceiver);
            oprot.WriteFieldEnd();
            if (PNameSender != null)
            {
                oprot.WriteFieldBegin(new TField("PNameSender", TType.String, 4));
                oprot.WriteString(PNameSender);
                oprot.WriteFieldEnd();
            }
            if (Text != null)
            {
                oprot.WriteFieldBegin(new TField("Text", TType.String, 5));
                oprot.WriteString(Text);
                oprot.WriteFieldEnd();
            }
            if (Data != null)
            {
                oprot.WriteFieldBegin(new TField("Data", TType.String, 6));
                oprot.WriteBinary(Data);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Timestamp", TType.I64, 7));
            oprot.WriteI64(Timestamp);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Expires", TType.I64, 8));
            oprot.WriteI64(Expires);
            oprot.WriteFieldEnd();
            // Stop must come before WriteStructEnd so the reading loop ends at this struct's
            // boundary.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatPing : TBase
    {
        /// <summary>
        /// Two signed 64-bit keys at IDs 1 and 2. Every request struct below opens with this same
        /// pair.
        /// </summary>
        public long GKey { get; set; }
        public long PKey { get; set; }

        public ChatPing()
        {
        }

        /// <summary>
        /// The parameters share the properties' names, so "this." selects the property on the left
        /// side. Without it, each assignment would set the parameter to itself and both keys would
        /// stay 0.
        /// </summary>
        public ChatPing(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// Only IDs 1 and 2 are read; any extra fields a peer sends are skipped.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// With no nullable fields, the output always has the same shape: two I64 fields, Stop and
        /// struct end.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatPing"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatReqLogin : TBase
    {
        /// <summary>
        /// Same field IDs and types as ChatPing and ChatReqLogout. Read does not look at the struct
        /// name, so the bytes of any one of these three decode cleanly into the others.
        /// </summary>
        public long GKey { get; set; }
        public long PKey { get; set; }

        public ChatReqLogin()
        {
        }

        /// <summary>
        /// Chains to the empty constructor, then sets both keys; "this." disambiguates here as in
        /// ChatPing.
        /// </summary>
        public ChatReqLogin(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// Decodes GKey from ID 1 and PKey from ID 2. A missing key stays 0 on a fresh instance.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Both keys are written unconditionally, so an instance whose keys were never set still
        /// sends two zeros.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatReqLogin"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatReqLogout : TBase
    {
        /// <summary>
        /// Carries the same two keys as ChatReqLogin and nothing else.
        /// </summary>
        public long GKey { get; set; }
        public long PKey { get; set; }

        public ChatReqLogout()
        {
        }

        /// <summary>
        /// Sets both keys after the empty constructor has run.
        /// </summary>
        public ChatReqLogout(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// Reads two I64 fields by ID. A field of the wrong type under ID 1 or 2 is skipped,
        /// leaving that key at 0 on a fresh instance.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Fixed two-field output ending with Stop.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatReqLogout"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    // also the body of CHAT_REQ_CHANNEL_MEMBERS (Channel only)
    public partial class ChatReqChannelJoin : TBase
    {
        /// <summary>
        /// Keys use IDs 1 and 2, PName 3 and Channel 4. Both strings are optional on the wire.
        /// </summary>
        public long GKey { get; set; }
        public long PKey { get; set; }
        public string PName { get; set; }
        public string Channel { get; set; }

        public ChatReqChannelJoin()
        {
        }

        /// <summary>
        /// Only the keys are set here. PName and Channel must be assigned afterwards, or Write
        /// leaves them out.
        /// </summary>
        public ChatReqChannelJoin(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// Reads up to four fields. When a peer sends Channel without PName, PName stays null on a
        /// fresh instance.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            PName = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.String)
                            Channel = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Keys are always written, then PName and Channel only when non-null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatReqChannelJoin"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            if (PName != null)
            {
                oprot.WriteFieldBegin(new TField("PName", TType.String, 3));
                oprot.WriteString(PName);
                oprot.WriteFieldEnd();
            }
            // A null Channel writes no field 4 at all, and the reader leaves its Channel
            // untouched.
            if (Channel != null)
            {
                oprot.WriteFieldBegin(new TField("Channel", TType.String, 4));
                oprot.WriteString(Channel);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatReqChannelLeave : TBase
    {
        /// <summary>
        /// With no PName field, Channel takes ID 3 here instead of the 4 it has in
        /// ChatReqChannelJoin.
        /// </summary>
        public long GKey { get; set; }
        public long PKey { get; set; }
        public string Channel { get; set; }

        public ChatReqChannelLeave()
        {
        }

        /// <summary>
        /// Sets the keys only; Channel has to be assigned separately.
        /// </summary>
        public ChatReqChannelLeave(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// ID 3 must arrive as a string. Any other type under ID 3 is skipped, and Channel keeps
        /// its prior value.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            Channel = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Keys are always written; Channel is written only when non-null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatReqChannelLeave"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            if (Channel != null)
            {
                oprot.WriteFieldBegin(new TField("Channel", TType.String, 3));
                oprot.WriteString(Channel);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatReqChannelMessages : TBase
    {
        public long GKey { get; set; }
        public long PKey { get; set; }
        public string Channel { get; set; }
        /// <summary>
        /// Start is an I64 at ID 4. Amount at ID 5 is an I32, the only 32-bit integer field among
        /// the request structs.
        /// </summary>
        public long Start { get; set; }
        public int Amount { get; set; }

        public ChatReqChannelMessages()
        {
        }

        /// <summary>
        /// Channel, Start and Amount stay null, 0 and 0 until assigned.
        /// </summary>
        public ChatReqChannelMessages(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// Field 5 must arrive as I32. An I64 sent under ID 5 is skipped, and Amount keeps its
        /// prior value.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            Channel = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.I64)
                            Start = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 5:
                        if (field.Type == TType.I32)
                            Amount = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes the keys, Channel if non-null, then Start and Amount unconditionally, so an unset
        /// Amount goes out as 0.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatReqChannelMessages"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            if (Channel != null)
            {
                oprot.WriteFieldBegin(new TField("Channel", TType.String, 3));
                oprot.WriteString(Channel);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Start", TType.I64, 4));
            oprot.WriteI64(Start);
            oprot.WriteFieldEnd();
            // WriteI32 here matches the I32 check in Read. Widening Amount to long would require
            // changing both sides together.
            oprot.WriteFieldBegin(new TField("Amount", TType.I32, 5));
            oprot.WriteI32(Amount);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatReqPrivateMessages : TBase
    {
        public long GKey { get; set; }
        public long PKey { get; set; }
        /// <summary>
        /// Beyond the keys there is one field: Start at ID 3, a signed 64-bit value.
        /// </summary>
        public long Start { get; set; }

        public ChatReqPrivateMessages()
        {
        }

        /// <summary>
        /// Start stays 0 until assigned.
        /// </summary>
        public ChatReqPrivateMessages(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// Reads three I64 fields by ID; any other ID is skipped.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.I64)
                            Start = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// All three fields are value types, so Write has no null checks and always emits three
        /// fields.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatReqPrivateMessages"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Start", TType.I64, 3));
            oprot.WriteI64(Start);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatReqPrivateMessagesFromPlayer : TBase
    {
        public long GKey { get; set; }
        public long PKey { get; set; }
        /// <summary>
        /// PKeySender takes ID 3, which pushes Start to ID 4. In ChatReqPrivateMessages, Start is
        /// ID 3.
        /// </summary>
        public long PKeySender { get; set; }
        public long Start { get; set; }

        public ChatReqPrivateMessagesFromPlayer()
        {
        }

        /// <summary>
        /// Sets the keys; PKeySender and Start remain 0 until assigned.
        /// </summary>
        public ChatReqPrivateMessagesFromPlayer(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// Four I64 fields. Because IDs 3 and 4 share a type, swapping them on one side would
        /// decode without error but into the wrong properties.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.I64)
                            PKeySender = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.I64)
                            Start = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// All four I64 fields are written in ID order, with no optional fields.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatReqPrivateMessagesFromPlayer"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKeySender", TType.I64, 3));
            oprot.WriteI64(PKeySender);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Start", TType.I64, 4));
            oprot.WriteI64(Start);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatReqChannelSendMessage : TBase
    {
        public long GKey { get; set; }
        public long PKey { get; set; }
        /// <summary>
        /// The message body travels as nested struct field 3 and uses ChatChannelMessage's own Read
        /// and Write.
        /// </summary>
        public ChatChannelMessage Msg { get; set; }

        public ChatReqChannelSendMessage()
        {
        }

        /// <summary>
        /// Msg stays null after this constructor, and Write will then omit field 3.
        /// </summary>
        public ChatReqChannelSendMessage(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// Reads the two keys, then field 3 as a nested struct.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    // A Struct-typed field 3 gets a fresh ChatChannelMessage. Its Read consumes
                    // the nested fields up to its own Stop and struct end on the same protocol.
                    // Using a new instance keeps values from any earlier Msg out of it.
                    case 3:
                        if (field.Type == TType.Struct)
                        {
                            Msg = new ChatChannelMessage();
                            Msg.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatReqChannelSendMessage"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            // When Msg is null, no field 3 is written and the receiver's Msg stays null. Code that
            // uses the result of Read must check Msg before use.
            if (Msg != null)
            {
                oprot.WriteFieldBegin(new TField("Msg", TType.Struct, 3));
                // The nested Write emits its own struct begin, Stop and struct end between this
                // field's begin and end.
                Msg.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatReqPrivateSendMessage : TBase
    {
        public long GKey { get; set; }
        public long PKey { get; set; }
        /// <summary>
        /// Same envelope as ChatReqChannelSendMessage, with a ChatPrivateMessage body at field 3.
        /// </summary>
        public ChatPrivateMessage Msg { get; set; }

        public ChatReqPrivateSendMessage()
        {
        }

        /// <summary>
        /// Sets the keys only; Msg must be assigned before Write for a body to be sent.
        /// </summary>
        public ChatReqPrivateSendMessage(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// Reads two keys and an optional nested private message.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        // A Struct-typed field 3 is read into a new ChatPrivateMessage. A field 3
                        // of any other type is skipped, and Msg keeps its previous value, which is
                        // null on a fresh instance.
                        if (field.Type == TType.Struct)
                        {
                            Msg = new ChatPrivateMessage();
                            Msg.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatReqPrivateSendMessage"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            // Omits field 3 entirely when Msg is null.
            if (Msg != null)
            {
                oprot.WriteFieldBegin(new TField("Msg", TType.Struct, 3));
                Msg.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatReqCommand : TBase
    {
        public long GKey { get; set; }
        public long PKey { get; set; }
        /// <summary>
        /// The command name sits at ID 3 and the string-to-string Parameters map at ID 4. Both are
        /// optional on the wire.
        /// </summary>
        public string Command { get; set; }
        public Dictionary<string, string> Parameters { get; set; }

        public ChatReqCommand()
        {
        }

        /// <summary>
        /// Command and Parameters stay null until assigned, so Write sends only the keys.
        /// </summary>
        public ChatReqCommand(long GKey, long PKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
        }

        /// <summary>
        /// Reads the keys, the command string and the parameter map; unknown IDs are skipped.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I64)
                            GKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            Command = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        // ReadMapBegin returns the entry count, and the loop reads that many
                        // key-value string pairs in order. Only the field type Map is checked, not
                        // the key and value types in the map header.
                        if (field.Type == TType.Map)
                        {
                            // A new dictionary replaces any previous Parameters. A second map
                            // field 4 in one stream would therefore discard the first.
                            Parameters = new Dictionary<string, string>();
                            TMap _map1 = iprot.ReadMapBegin();
                            // A count of 0 leaves an empty, non-null dictionary. That differs from
                            // the null Parameters of a message that has no field 4.
                            for (int _i2 = 0; _i2 < _map1.Count; ++_i2)
                            {
                                string _key3;
                                string _val4;
                                _key3 = iprot.ReadString();
                                _val4 = iprot.ReadString();
                                // Assigning through the indexer means a repeated key keeps the
                                // later value. Pairs (a, 1) then (a, 2) give a single entry a = 2,
                                // so Count can end up lower than the header's count.
                                Parameters[_key3] = _val4;
                            }
                            iprot.ReadMapEnd();
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Keys are always written; Command and Parameters are written only when non-null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatReqCommand"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            if (Command != null)
            {
                oprot.WriteFieldBegin(new TField("Command", TType.String, 3));
                oprot.WriteString(Command);
                oprot.WriteFieldEnd();
            }
            if (Parameters != null)
            {
                oprot.WriteFieldBegin(new TField("Parameters", TType.Map, 4));
                // The header count comes from Parameters.Count, so the reader's loop reads exactly
                // as many pairs as follow.
                oprot.WriteMapBegin(new TMap(TType.String, TType.String, Parameters.Count));
                // Entries go out in the dictionary's enumeration order. The reader rebuilds the
                // map by key, so order does not change the result.
                foreach (string _iter5 in Parameters.Keys)
                {
                    oprot.WriteString(_iter5);
                    oprot.WriteString(Parameters[_iter5]);
                }
                oprot.WriteMapEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatPong : TBase
    {
        /// <summary>
        /// The only field is an Error carried as I32 under ID 1. Every response struct below uses
        /// the same first field.
        /// </summary>
        public Error Result { get; set; }

        public ChatPong()
        {
        }

        /// <summary>
        /// Reads ID 1 as I32 and skips any other content.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        // Casting an int to an enum does not check the value, so a number with no
                        // named Error member still lands in Result. When the field is absent,
                        // Result keeps the enum's zero value on a fresh instance.
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Result is always written, even at its zero value.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatPong"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            // The cast back to int sends the enum's underlying number, matching the I32 type that
            // Read checks for.
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspLogin : TBase
    {
        /// <summary>
        /// A single Error result with the same layout as ChatPong. Only the struct name differs,
        /// and Read ignores the name.
        /// </summary>
        public Error Result { get; set; }

        public ChatRspLogin()
        {
        }

        /// <summary>
        /// Anything other than an I32 at ID 1 is skipped, leaving Result unchanged.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes only Result and the Stop marker.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspLogin"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspLogout : TBase
    {
        /// <summary>
        /// Another result-only response: ID 1 carries the Error as I32.
        /// </summary>
        public Error Result { get; set; }

        public ChatRspLogout()
        {
        }

        /// <summary>
        /// A missing or wrongly typed ID 1 leaves Result at the enum's zero value on a fresh
        /// instance.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Same two-step output as the other result-only structs: Result, then Stop.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspLogout"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspChannelJoin : TBase
    {
        /// <summary>
        /// Result-only layout; the bytes are identical to those of ChatRspLogin carrying the same
        /// Error value.
        /// </summary>
        public Error Result { get; set; }

        public ChatRspChannelJoin()
        {
        }

        /// <summary>
        /// Reads one I32 at ID 1; extra fields are skipped.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Result is emitted unconditionally, as its underlying int.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspChannelJoin"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspChannelLeave : TBase
    {
        /// <summary>
        /// Result-only layout, with Error at ID 1.
        /// </summary>
        public Error Result { get; set; }

        public ChatRspChannelLeave()
        {
        }

        /// <summary>
        /// The enum cast accepts any int from the stream without range checking.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes Result then Stop, with no optional fields.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspChannelLeave"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspChannelMembers : TBase
    {
        /// <summary>
        /// Result sits at ID 1, then player keys at ID 2 and names at ID 3 as separate lists.
        /// </summary>
        public Error Result { get; set; }
        public List<long> PKeys { get; set; }
        /// <summary>
        /// PKeys and PNames are read and written independently. The code neither checks that they
        /// have the same length nor ties index i of one to index i of the other.
        /// </summary>
        public List<string> PNames { get; set; }

        public ChatRspChannelMembers()
        {
        }

        /// <summary>
        /// Reads Result and up to two lists; each list is built only if its field is present.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // A List-typed field 2 is read as a count, then that many I64 values. The
                        // element type in the list header is not checked.
                        if (field.Type == TType.List)
                        {
                            // A fresh list replaces any earlier PKeys. A missing field 2 leaves
                            // PKeys null rather than empty.
                            PKeys = new List<long>();
                            TList _list6 = iprot.ReadListBegin();
                            // A header count of 0 leaves an empty, non-null list.
                            for (int _i7 = 0; _i7 < _list6.Count; ++_i7)
                            {
                                long _elem8;
                                _elem8 = iprot.ReadI64();
                                PKeys.Add(_elem8);
                            }
                            iprot.ReadListEnd();
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        // Names follow the same pattern: a count, then that many strings.
                        if (field.Type == TType.List)
                        {
                            PNames = new List<string>();
                            TList _list9 = iprot.ReadListBegin();
                            for (int _i10 = 0; _i10 < _list9.Count; ++_i10)
                            {
                                string _elem11;
                                _elem11 = iprot.ReadString();
                                PNames.Add(_elem11);
                            }
                            iprot.ReadListEnd();
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Result is always written; each list is written only when non-null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspChannelMembers"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // A null list sends no field, while an empty list sends a header with count 0. The
            // receiver gets null in the first case and an empty list in the second.
            if (PKeys != null)
            {
                oprot.WriteFieldBegin(new TField("PKeys", TType.List, 2));
                // The header count equals PKeys.Count, so the receiver's loop reads exactly the
                // values that follow.
                oprot.WriteListBegin(new TList(TType.I64, PKeys.Count));
                foreach (long _iter12 in PKeys)
                {
                    oprot.WriteI64(_iter12);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            if (PNames != null)
            {
                oprot.WriteFieldBegin(new TField("PNames", TType.List, 3));
                oprot.WriteListBegin(new TList(TType.String, PNames.Count));
                foreach (string _iter13 in PNames)
                {
                    oprot.WriteString(_iter13);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspChannelMessages : TBase
    {
        public Error Result { get; set; }
        /// <summary>
        /// Messages is a list of nested ChatChannelMessage structs at ID 2, behind Result at ID 1.
        /// </summary>
        public List<ChatChannelMessage> Messages { get; set; }

        public ChatRspChannelMessages()
        {
        }

        /// <summary>
        /// Reads Result and the message list; any other ID is skipped.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // Each element is read into its own new ChatChannelMessage, so properties
                        // never carry over between elements. A list of 3 messages reads a count of
                        // 3, then three nested structs, each ending at its own Stop.
                        if (field.Type == TType.List)
                        {
                            Messages = new List<ChatChannelMessage>();
                            TList _list14 = iprot.ReadListBegin();
                            for (int _i15 = 0; _i15 < _list14.Count; ++_i15)
                            {
                                ChatChannelMessage _elem16;
                                _elem16 = new ChatChannelMessage();
                                _elem16.Read(iprot);
                                Messages.Add(_elem16);
                            }
                            iprot.ReadListEnd();
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Result is always written; the list only when non-null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspChannelMessages"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Messages != null)
            {
                oprot.WriteFieldBegin(new TField("Messages", TType.List, 2));
                // The Struct element type and Messages.Count go into the list header before any
                // element.
                oprot.WriteListBegin(new TList(TType.Struct, Messages.Count));
                foreach (ChatChannelMessage _iter17 in Messages)
                {
                    // Each element writes its own complete struct, Stop included. Every element
                    // must be non-null, since Write is called on each one.
                    _iter17.Write(oprot);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspChannelSendMessage : TBase
    {
        /// <summary>
        /// Result-only response, with the same byte layout as the other single-Error structs.
        /// </summary>
        public Error Result { get; set; }

        public ChatRspChannelSendMessage()
        {
        }

        /// <summary>
        /// Reads the I32 at ID 1 into Result and skips anything else.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes Result unconditionally, then Stop.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspChannelSendMessage"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspPrivateMessages : TBase
    {
        public Error Result { get; set; }
        /// <summary>
        /// A list of nested ChatPrivateMessage structs at ID 2, behind Result.
        /// </summary>
        public List<ChatPrivateMessage> Messages { get; set; }

        public ChatRspPrivateMessages()
        {
        }

        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // Each element is decoded into a fresh ChatPrivateMessage in stream order.
                        // A count of 0 gives an empty list, and a missing field leaves Messages
                        // null.
                        if (field.Type == TType.List)
                        {
                            Messages = new List<ChatPrivateMessage>();
                            TList _list18 = iprot.ReadListBegin();
                            for (int _i19 = 0; _i19 < _list18.Count; ++_i19)
                            {
                                ChatPrivateMessage _elem20;
                                _elem20 = new ChatPrivateMessage();
                                _elem20.Read(iprot);
                                Messages.Add(_elem20);
                            }
                            iprot.ReadListEnd();
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspPrivateMessages"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Messages != null)
            {
                oprot.WriteFieldBegin(new TField("Messages", TType.List, 2));
                // The header carries the Struct type and the element count, followed by each
                // message's full struct.
                oprot.WriteListBegin(new TList(TType.Struct, Messages.Count));
                foreach (ChatPrivateMessage _iter21 in Messages)
                {
                    _iter21.Write(oprot);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspPrivateMessagesFromPlayer : TBase
    {
        public Error Result { get; set; }
        /// <summary>
        /// Same layout as ChatRspPrivateMessages: Result at ID 1 and the private message list at ID
        /// 2.
        /// </summary>
        public List<ChatPrivateMessage> Messages { get; set; }

        public ChatRspPrivateMessagesFromPlayer()
        {
        }

        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // The list is read element by element into new ChatPrivateMessage
                        // instances; a non-list field 2 is skipped.
                        if (field.Type == TType.List)
                        {
                            Messages = new List<ChatPrivateMessage>();
                            TList _list22 = iprot.ReadListBegin();
                            for (int _i23 = 0; _i23 < _list22.Count; ++_i23)
                            {
                                ChatPrivateMessage _elem24;
                                _elem24 = new ChatPrivateMessage();
                                _elem24.Read(iprot);
                                Messages.Add(_elem24);
                            }
                            iprot.ReadListEnd();
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspPrivateMessagesFromPlayer"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Messages != null)
            {
                oprot.WriteFieldBegin(new TField("Messages", TType.List, 2));
                // The count written here is what the reader loops over, so Messages must not
                // change between the header and the loop.
                oprot.WriteListBegin(new TList(TType.Struct, Messages.Count));
                foreach (ChatPrivateMessage _iter25 in Messages)
                {
                    _iter25.Write(oprot);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspPrivateSendMessage : TBase
    {
        /// <summary>
        /// Result-only response, with Error at ID 1.
        /// </summary>
        public Error Result { get; set; }

        public ChatRspPrivateSendMessage()
        {
        }

        /// <summary>
        /// Reads one I32 result; other IDs are skipped.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes the Error as an int, then Stop.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspPrivateSendMessage"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatRspCommand : TBase
    {
        /// <summary>
        /// Result-only response to a command; nothing beyond the Error comes back in this struct.
        /// </summary>
        public Error Result { get; set; }

        public ChatRspCommand()
        {
        }

        /// <summary>
        /// Decodes Result from ID 1. An absent field leaves the enum's zero value on a fresh
        /// instance.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Result is always written, followed by Stop.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatRspCommand"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatMsgChannelJoin : TBase
    {
        /// <summary>
        /// There is no GKey here. Channel is ID 1, PKey 2, PName 3 and IsRoom 4, so, unlike the
        /// request structs, the keys do not open the struct.
        /// </summary>
        public string Channel { get; set; }
        public long PKey { get; set; }
        public string PName { get; set; }
        public bool IsRoom { get; set; }

        public ChatMsgChannelJoin()
        {
        }

        /// <summary>
        /// Reads four fields by ID. Channel and PName may be absent and then stay null on a fresh
        /// instance.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.String)
                            Channel = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            PName = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.Bool)
                            IsRoom = iprot.ReadBool();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes Channel if non-null, PKey always, PName if non-null, then IsRoom always.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatMsgChannelJoin"));
            if (Channel != null)
            {
                oprot.WriteFieldBegin(new TField("Channel", TType.String, 1));
                oprot.WriteString(Channel);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            if (PName != null)
            {
                oprot.WriteFieldBegin(new TField("PName", TType.String, 3));
                oprot.WriteString(PName);
                oprot.WriteFieldEnd();
            }
            // IsRoom always goes out, so a receiver cannot tell false from unset.
            oprot.WriteFieldBegin(new TField("IsRoom", TType.Bool, 4));
            oprot.WriteBool(IsRoom);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatMsgChannelLeave : TBase
    {
        /// <summary>
        /// Field IDs and types match ChatMsgChannelJoin exactly. Read checks only IDs and types, so
        /// the same bytes decode into either class and nothing in them tells the two apart.
        /// </summary>
        public string Channel { get; set; }
        public long PKey { get; set; }
        public string PName { get; set; }
        public bool IsRoom { get; set; }

        public ChatMsgChannelLeave()
        {
        }

        /// <summary>
        /// Reads Channel, PKey, PName and IsRoom; any other ID is skipped.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.String)
                            Channel = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            PName = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.Bool)
                            IsRoom = iprot.ReadBool();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Same output order as ChatMsgChannelJoin: optional Channel, then PKey, optional PName and
        /// IsRoom.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatMsgChannelLeave"));
            if (Channel != null)
            {
                oprot.WriteFieldBegin(new TField("Channel", TType.String, 1));
                oprot.WriteString(Channel);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            if (PName != null)
            {
                oprot.WriteFieldBegin(new TField("PName", TType.String, 3));
                oprot.WriteString(PName);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("IsRoom", TType.Bool, 4));
            oprot.WriteBool(IsRoom);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatMsgChannelMessages : TBase
    {
        /// <summary>
        /// Messages sits at ID 1 here and there is no Result. In ChatRspChannelMessages the list is
        /// at ID 2 behind Result, so the two bodies are not interchangeable.
        /// </summary>
        public List<ChatChannelMessage> Messages { get; set; }

        public ChatMsgChannelMessages()
        {
        }

        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        // Each list element becomes a new ChatChannelMessage read in place. If the
                        // field is absent, Messages stays null.
                        if (field.Type == TType.List)
                        {
                            Messages = new List<ChatChannelMessage>();
                            TList _list26 = iprot.ReadListBegin();
                            for (int _i27 = 0; _i27 < _list26.Count; ++_i27)
                            {
                                ChatChannelMessage _elem28;
                                _elem28 = new ChatChannelMessage();
                                _elem28.Read(iprot);
                                Messages.Add(_elem28);
                            }
                            iprot.ReadListEnd();
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes only the list, when non-null, then Stop. An empty list still writes a header with
        /// count 0.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatMsgChannelMessages"));
            if (Messages != null)
            {
                oprot.WriteFieldBegin(new TField("Messages", TType.List, 1));
                oprot.WriteListBegin(new TList(TType.Struct, Messages.Count));
                foreach (ChatChannelMessage _iter29 in Messages)
                {
                    _iter29.Write(oprot);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ChatMsgPrivateMessages : TBase
    {
        /// <summary>
        /// A list of nested ChatPrivateMessage structs at ID 1, with no Result field.
        /// </summary>
        public List<ChatPrivateMessage> Messages { get; set; }

        public ChatMsgPrivateMessages()
        {
        }

        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        // Reads the count, then that many nested private messages, each into a
                        // fresh instance. A non-list field 1 is skipped.
                        if (field.Type == TType.List)
                        {
                            Messages = new List<ChatPrivateMessage>();
                            TList _list30 = iprot.ReadListBegin();
                            for (int _i31 = 0; _i31 < _list30.Count; ++_i31)
                            {
                                ChatPrivateMessage _elem32;
                                _elem32 = new ChatPrivateMessage();
                                _elem32.Read(iprot);
                                Messages.Add(_elem32);
                            }
                            iprot.ReadListEnd();
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes the list under ID 1 only when non-null; otherwise only Stop is written.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ChatMsgPrivateMessages"));
            if (Messages != null)
            {
                oprot.WriteFieldBegin(new TField("Messages", TType.List, 1));
                oprot.WriteListBegin(new TList(TType.Struct, Messages.Count));
                foreach (ChatPrivateMessage _iter33 in Messages)
                {
                    // Each message writes its full nested struct; elements must be non-null
                    // because Write is called on each.
                    _iter33.Write(oprot);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }
}
