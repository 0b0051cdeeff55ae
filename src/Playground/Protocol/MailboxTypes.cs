// Generated from Protocol/Protocol.thrift (Thrift 0.9 C# style): keep the two in step.

using System.Collections.Generic;
using Thrift.Protocol;

namespace Playground.Protocol
{
    public partial class ReqMailboxLoad : TBase
    {
        /// <summary>
        /// Carries no fields; the request's message type alone asks for the mailbox.
        /// </summary>
        public ReqMailboxLoad()
        {
        }

        /// <summary>
        /// Reads field headers until the Stop marker. Because this struct defines no fields, any
        /// field that arrives is skipped, so a sender that adds fields is still parsed without
        /// error.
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
                    default:
                        // Skip consumes the whole value of the unknown field, including nested
                        // structs or lists, so the next ReadFieldBegin lands on a field header.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqMailboxLoad"));
            // Only the Stop marker is written, so the encoded struct has no fields at all.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspMailboxLoad : TBase
    {
        /// <summary>
        /// Result code read from field 1. The integer is cast straight to Error, so a number with
        /// no named Error member still arrives as that number.
        /// </summary>
        public Error Result { get; set; }
        /// <summary>
        /// Null unless field 2 was present with the struct wire type.
        /// </summary>
        public InfoMailbox Mailbox { get; set; }

        public RspMailboxLoad()
        {
        }

        /// <summary>
        /// Each field is matched by ID and checked against its expected wire type. A field with the
        /// wrong type is skipped and its property keeps the value it had, which on a fresh object
        /// is the default.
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
                        if (field.Type == TType.Struct)
                        {
                            // A new InfoMailbox is made for each read and fills itself from the
                            // same protocol, consuming the nested struct up to its own Stop marker
                            // before this loop continues.
                            Mailbox = new InfoMailbox();
                            Mailbox.Read(iprot);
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
            oprot.WriteStructBegin(new TStruct("RspMailboxLoad"));
            // Result is always written, even when it holds the default value, so a reader always
            // finds field 1.
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // Mailbox is written only when set; a null Mailbox is read back as null because field
            // 2 never appears.
            if (Mailbox != null)
            {
                oprot.WriteFieldBegin(new TField("Mailbox", TType.Struct, 2));
                Mailbox.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqMailboxBody : TBase
    {
        /// <summary>
        /// Key of the mail whose body is requested; always written, so an unset instance asks for
        /// key 0.
        /// </summary>
        public long MailKey { get; set; }

        public ReqMailboxBody()
        {
        }

        /// <summary>
        /// The parameter shares the property's name, so this. is needed to assign the property
        /// instead of the argument.
        /// </summary>
        public ReqMailboxBody(long MailKey) : this()
        {
            this.MailKey = MailKey;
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
                        // A MailKey sent with any type other than I64 is skipped and stays at 0.
                        if (field.Type == TType.I64)
                            MailKey = iprot.ReadI64();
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
            oprot.WriteStructBegin(new TStruct("ReqMailboxBody"));
            oprot.WriteFieldBegin(new TField("MailKey", TType.I64, 1));
            oprot.WriteI64(MailKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspMailboxBody : TBase
    {
        public Error Result { get; set; }
        /// <summary>
        /// Null when field 2 is absent or not sent as a string.
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Null when field 3 is absent; an empty array is kept apart from null because Write still
        /// emits an empty one.
        /// </summary>
        public byte[] Data { get; set; }

        public RspMailboxBody()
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
                        if (field.Type == TType.String)
                            Message = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        // Binary values use the String wire type, so field 3 is checked against
                        // String but read with ReadBinary to get raw bytes rather than text.
                        if (field.Type == TType.String)
                            Data = iprot.ReadBinary();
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
            oprot.WriteStructBegin(new TStruct("RspMailboxBody"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // Message and Data are each left out when null, and a reader then leaves them null. An
            // empty string or array is still written and reads back empty.
            if (Message != null)
            {
                oprot.WriteFieldBegin(new TField("Message", TType.String, 2));
                oprot.WriteString(Message);
                oprot.WriteFieldEnd();
            }
            if (Data != null)
            {
                oprot.WriteFieldBegin(new TField("Data", TType.String, 3));
                oprot.WriteBinary(Data);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqMailboxSend : TBase
    {
        /// <summary>
        /// Recipient key; written unconditionally, so 0 goes out if it was never set.
        /// </summary>
        public long To { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public byte[] Data { get; set; }
        // hours
        public int Expires { get; set; }
        /// <summary>
        /// Null omits field 6, while an empty list writes a list header with a count of 0 and reads
        /// back as an empty list, not null.
        /// </summary>
        public List<string> Tags { get; set; }

        public ReqMailboxSend()
        {
        }

        /// <summary>
        /// Every argument is stored as given; the tag list and data array are kept by reference, so
        /// later changes to them are seen when Write runs.
        /// </summary>
        public ReqMailboxSend(long To, string Title, string Message, byte[] Data, int Expires, List<string> Tags) : this()
        {
            this.To = To;
            this.Title = Title;
            this.Message = Message;
            this.Data = Data;
            this.Expires = Expires;
            this.Tags = Tags;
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
                        if (field.Type == TType.I64)
                            To = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.String)
                            Title = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            Message = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.String)
                            Data = iprot.ReadBinary();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 5:
                        if (field.Type == TType.I32)
                            Expires = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 6:
                        if (field.Type == TType.List)
                        {
                            // A fresh list is made on each read. The loop runs the count taken
                            // from the list header, so a header of 3 reads exactly three strings
                            // and adds them in wire order.
                            Tags = new List<string>();
                            TList _list1 = iprot.ReadListBegin();
                            for (int _i2 = 0; _i2 < _list1.Count; ++_i2)
                            {
                                string _elem3;
                                _elem3 = iprot.ReadString();
                                Tags.Add(_elem3);
                            }
                            // ReadListEnd must follow the loop so the protocol leaves the list
                            // before the closing ReadFieldEnd.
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
            oprot.WriteStructBegin(new TStruct("ReqMailboxSend"));
            oprot.WriteFieldBegin(new TField("To", TType.I64, 1));
            oprot.WriteI64(To);
            oprot.WriteFieldEnd();
            if (Title != null)
            {
                oprot.WriteFieldBegin(new TField("Title", TType.String, 2));
                oprot.WriteString(Title);
                oprot.WriteFieldEnd();
            }
            if (Message != null)
            {
                oprot.WriteFieldBegin(new TField("Message", TType.String, 3));
                oprot.WriteString(Message);
                oprot.WriteFieldEnd();
            }
            if (Data != null)
            {
                oprot.WriteFieldBegin(new TField("Data", TType.String, 4));
                oprot.WriteBinary(Data);
                oprot.WriteFieldEnd();
            }
            // Expires has no null check because it is an int; it is written on every call.
            oprot.WriteFieldBegin(new TField("Expires", TType.I32, 5));
            oprot.WriteI32(Expires);
            oprot.WriteFieldEnd();
            if (Tags != null)
            {
                oprot.WriteFieldBegin(new TField("Tags", TType.List, 6));
                // The list header records String as the element type and Tags.Count as the length,
                // which is the count the reader loop relies on.
                oprot.WriteListBegin(new TList(TType.String, Tags.Count));
                // Tags are written in list order, so a reader rebuilds them in the same order.
                foreach (string _iter4 in Tags)
                {
                    oprot.WriteString(_iter4);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspMailboxSend : TBase
    {
        /// <summary>
        /// Result code of the send and the only field of this reply.
        /// </summary>
        public Error Result { get; set; }

        public RspMailboxSend()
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
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes field 1 and then the Stop marker; Result is written even when it holds the
        /// default value.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("RspMailboxSend"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqMailboxDelete : TBase
    {
        /// <summary>
        /// Key of the mail to remove.
        /// </summary>
        public long MailKey { get; set; }

        public ReqMailboxDelete()
        {
        }

        public ReqMailboxDelete(long MailKey) : this()
        {
            this.MailKey = MailKey;
        }

        /// <summary>
        /// Same pattern as the other readers: field 1 is taken only as I64, and every other field
        /// is skipped.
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
                            MailKey = iprot.ReadI64();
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
            oprot.WriteStructBegin(new TStruct("ReqMailboxDelete"));
            // Written unconditionally, so a default-constructed instance asks to delete key 0.
            oprot.WriteFieldBegin(new TField("MailKey", TType.I64, 1));
            oprot.WriteI64(MailKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspMailboxDelete : TBase
    {
        /// <summary>
        /// Result code of the delete, cast from the wire integer like the other results.
        /// </summary>
        public Error Result { get; set; }

        public RspMailboxDelete()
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
            oprot.WriteStructBegin(new TStruct("RspMailboxDelete"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqMailboxExecute : TBase
    {
        /// <summary>
        /// Key of the mail whose script is run; always written.
        /// </summary>
        public long MailKey { get; set; }
        /// <summary>
        /// Input for the mail's script; omitted on the wire when null.
        /// </summary>
        public byte[] Data { get; set; }

        public ReqMailboxExecute()
        {
        }

        /// <summary>
        /// Both arguments are stored as given; the byte array is kept by reference, not copied.
        /// </summary>
        public ReqMailboxExecute(long MailKey, byte[] Data) : this()
        {
            this.MailKey = MailKey;
            this.Data = Data;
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
                        if (field.Type == TType.I64)
                            MailKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // Data uses the String wire type like every other byte array here and is
                        // read with ReadBinary.
                        if (field.Type == TType.String)
                            Data = iprot.ReadBinary();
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
            oprot.WriteStructBegin(new TStruct("ReqMailboxExecute"));
            oprot.WriteFieldBegin(new TField("MailKey", TType.I64, 1));
            oprot.WriteI64(MailKey);
            oprot.WriteFieldEnd();
            // Without this check a null Data would reach WriteBinary; skipping it makes a reader
            // leave Data null.
            if (Data != null)
            {
                oprot.WriteFieldBegin(new TField("Data", TType.String, 2));
                oprot.WriteBinary(Data);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspMailboxExecute : TBase
    {
        public Error Result { get; set; }
        /// <summary>
        /// Null when field 2 is missing or not a struct. Mailbox.OnReceive substitutes a new
        /// PayloadPlayer in that case before calling back.
        /// </summary>
        public PayloadPlayer Player { get; set; }
        /// <summary>
        /// Raw script output passed through to the callback unchanged; its layout is not
        /// interpreted by this struct.
        /// </summary>
        public byte[] Results { get; set; }

        public RspMailboxExecute()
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
                        if (field.Type == TType.Struct)
                        {
                            // The nested player struct reads itself from the same protocol, as
                            // InfoMailbox does in RspMailboxLoad.
                            Player = new PayloadPlayer();
                            Player.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            Results = iprot.ReadBinary();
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
            oprot.WriteStructBegin(new TStruct("RspMailboxExecute"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // Player and Results are optional on the wire, so a reply carrying only a result code
            // is valid and reads back with both null.
            if (Player != null)
            {
                oprot.WriteFieldBegin(new TField("Player", TType.Struct, 2));
                Player.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (Results != null)
            {
                oprot.WriteFieldBegin(new TField("Results", TType.String, 3));
                oprot.WriteBinary(Results);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgMailReceived : TBase
    {
        /// <summary>
        /// Header of a newly arrived mail. It is passed to OnMailReceived as is, so it is null when
        /// the push lacks field 1.
        /// </summary>
        public InfoMailHead Mail { get; set; }

        public MsgMailReceived()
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
                        if (field.Type == TType.Struct)
                        {
                            // A new InfoMailHead is built on each read, so no state carries over
                            // from an earlier push.
                            Mail = new InfoMailHead();
                            Mail.Read(iprot);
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
            oprot.WriteStructBegin(new TStruct("MsgMailReceived"));
            // Mail is the only field and is optional, so a null Mail writes a struct that holds
            // just the Stop marker.
            if (Mail != null)
            {
                oprot.WriteFieldBegin(new TField("Mail", TType.Struct, 1));
                Mail.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgMailExpired : TBase
    {
        /// <summary>
        /// Key passed to OnMailExpired; it reads as 0 if field 1 is absent or has the wrong type.
        /// </summary>
        public long MailKey { get; set; }

        public MsgMailExpired()
        {
        }

        /// <summary>
        /// Identical in shape to MsgMailDeleted.Read; the two are told apart only by the message
        /// type Mailbox.OnReceive switches on.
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
                            MailKey = iprot.ReadI64();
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
            oprot.WriteStructBegin(new TStruct("MsgMailExpired"));
            // MailKey is always written, so every encoded push carries field 1.
            oprot.WriteFieldBegin(new TField("MailKey", TType.I64, 1));
            oprot.WriteI64(MailKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgMailDeleted : TBase
    {
        /// <summary>
        /// Key passed to OnMailDeleted; it reads as 0 when field 1 is missing.
        /// </summary>
        public long MailKey { get; set; }

        public MsgMailDeleted()
        {
        }

        /// <summary>
        /// Reads field 1 as I64 and skips the rest, so fields this struct does not know are
        /// tolerated.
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
                            MailKey = iprot.ReadI64();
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
            // Encodes field 1 and then Stop. The name given to TStruct differs from
            // MsgMailExpired, but the field layout is the same.
            oprot.WriteStructBegin(new TStruct("MsgMailDeleted"));
            oprot.WriteFieldBegin(new TField("MailKey", TType.I64, 1));
            oprot.WriteI64(MailKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }
}
