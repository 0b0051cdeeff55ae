// Generated from Protocol/Protocol.thrift (Thrift 0.9 C# style): keep the two in step.

using Thrift.Protocol;

namespace Playground.Protocol
{
    public partial class ReqGameProfile : TBase
    {
        /// <summary>
        /// Sent as field 1; the reader on the other side matches by this ID, not by name, so the ID
        /// and wire type must stay as they are in Read and Write.
        /// </summary>
        public string Type { get; set; }

        public ReqGameProfile()
        {
        }

        /// <summary>
        /// The parameter shadows the property, hence this.Type; a null argument means Write leaves
        /// field 1 out.
        /// </summary>
        public ReqGameProfile(string Type) : this()
        {
            this.Type = Type;
        }

        /// <summary>
        /// Reads fields in any order until the Stop marker; each field is matched by ID and kept
        /// only if its wire type is the expected one, otherwise it is skipped and the property
        /// keeps its default.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    // The Stop marker ends the struct; ReadFieldEnd is not called for it, only for
                    // real fields.
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.String)
                            Type = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        // Unknown IDs are skipped by their wire type, so a message with extra
                        // fields still decodes and keeps the known ones.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqGameProfile"));
            // A null Type writes no field at all, so a reader gets null back rather than an empty
            // string.
            if (Type != null)
            {
                oprot.WriteFieldBegin(new TField("Type", TType.String, 1));
                oprot.WriteString(Type);
                oprot.WriteFieldEnd();
            }
            // The Stop marker must come last, because it is what ends the read loop on the
            // receiving side.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspGameProfile : TBase
    {
        /// <summary>
        /// Carried as an I32 and cast to Error on read; the cast accepts any integer, including
        /// values Error does not name.
        /// </summary>
        public Error Result { get; set; }
        public InfoGame Game { get; set; }
        public byte[] Profile { get; set; }

        /// <summary>
        /// There is only a parameterless constructor; Read fills the properties from the stream.
        /// </summary>
        public RspGameProfile()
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
                        // If field 1 is missing or has another wire type, Result stays at the
                        // enum's zero value.
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.Struct)
                        {
                            // A fresh InfoGame is read in place: its own Read consumes the nested
                            // fields up to the nested Stop, which leaves the stream at this
                            // struct's next field.
                            Game = new InfoGame();
                            Game.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        // Binary data shares the String wire type in Thrift, so the tag is String
                        // but the bytes are read with ReadBinary rather than decoded as text.
                        if (field.Type == TType.String)
                            Profile = iprot.ReadBinary();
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
            oprot.WriteStructBegin(new TStruct("RspGameProfile"));
            // Result is a value type with no null state, so it is written every time, even when it
            // holds the zero value.
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // Game and Profile are optional: when left null they are not sent, and Game.Write
            // nests the struct's own fields inside field 2.
            if (Game != null)
            {
                oprot.WriteFieldBegin(new TField("Game", TType.Struct, 2));
                Game.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (Profile != null)
            {
                oprot.WriteFieldBegin(new TField("Profile", TType.String, 3));
                oprot.WriteBinary(Profile);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqGameScriptRequest : TBase
    {
        /// <summary>
        /// Field 1 names the script to run and field 2 is its raw input; Game.RequestScriptRequest
        /// builds this struct from its own two arguments.
        /// </summary>
        public string Type { get; set; }
        public byte[] Data { get; set; }

        /// <summary>
        /// This empty constructor builds the object before Read; Game sends with the two-argument
        /// one.
        /// </summary>
        public ReqGameScriptRequest()
        {
        }

        /// <summary>
        /// Either argument may be null; Write then drops that field, so a null Data sends only the
        /// Type field.
        /// </summary>
        public ReqGameScriptRequest(string Type, byte[] Data) : this()
        {
            this.Type = Type;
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
                // A field ID that arrives twice is read twice, and the later value wins.
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.String)
                            Type = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // Data and Type may arrive in either order, because the switch dispatches
                        // on ID, not on position.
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

        /// <summary>
        /// Write mirrors Read: it uses the same IDs and wire types, writes fields in ascending ID
        /// order, and wraps each one in WriteFieldBegin and WriteFieldEnd.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqGameScriptRequest"));
            if (Type != null)
            {
                oprot.WriteFieldBegin(new TField("Type", TType.String, 1));
                oprot.WriteString(Type);
                oprot.WriteFieldEnd();
            }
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

    public partial class RspGameScriptRequest : TBase
    {
        /// <summary>
        /// There are five fields, IDs 1-5: Result, the script's reply type and data, then the game
        /// info and profile; Game.OnReceive passes them to ReqGameScriptDel with Result moved to
        /// the last argument.
        /// </summary>
        public Error Result { get; set; }
        public string Type { get; set; }
        public byte[] Data { get; set; }
        /// <summary>
        /// If fields 4 and 5 are not sent, Game and Profile stay null and reach the callback as
        /// null.
        /// </summary>
        public InfoGame Game { get; set; }
        public byte[] Profile { get; set; }

        public RspGameScriptRequest()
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
                            Type = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            Data = iprot.ReadBinary();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    // Field 4 must arrive as a struct; under any other wire type it is skipped and
                    // Game stays null.
                    case 4:
                        if (field.Type == TType.Struct)
                        {
                            Game = new InfoGame();
                            Game.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 5:
                        // Profile is raw bytes like Data, so a profile of any format passes
                        // through without being decoded.
                        if (field.Type == TType.String)
                            Profile = iprot.ReadBinary();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                // ReadFieldEnd runs after every handled or skipped field, which keeps the
                // protocol's field state in step.
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("RspGameScriptRequest"));
            // Only Result is written unconditionally; the other four fields follow in ID order
            // when they are non-null.
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Type != null)
            {
                oprot.WriteFieldBegin(new TField("Type", TType.String, 2));
                oprot.WriteString(Type);
                oprot.WriteFieldEnd();
            }
            if (Data != null)
            {
                oprot.WriteFieldBegin(new TField("Data", TType.String, 3));
                oprot.WriteBinary(Data);
                oprot.WriteFieldEnd();
            }
            if (Game != null)
            {
                oprot.WriteFieldBegin(new TField("Game", TType.Struct, 4));
                Game.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (Profile != null)
            {
                oprot.WriteFieldBegin(new TField("Profile", TType.String, 5));
                oprot.WriteBinary(Profile);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    // no reply
    public partial class ReqGameScriptMessage : TBase
    {
        /// <summary>
        /// Same layout as ReqGameScriptRequest, with Type as field 1 and Data as field 2; the two
        /// are told apart only by the code they are sent under, 305 here instead of 303.
        /// </summary>
        public string Type { get; set; }
        public byte[] Data { get; set; }

        public ReqGameScriptMessage()
        {
        }

        public ReqGameScriptMessage(string Type, byte[] Data) : this()
        {
            this.Type = Type;
            this.Data = Data;
        }

        /// <summary>
        /// Game only builds and writes this struct, but Read still decodes the same two fields by
        /// ID.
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
                            Type = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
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
            // No Read here checks the name in TStruct; only field IDs and wire types matter.
            oprot.WriteStructBegin(new TStruct("ReqGameScriptMessage"));
            if (Type != null)
            {
                oprot.WriteFieldBegin(new TField("Type", TType.String, 1));
                oprot.WriteString(Type);
                oprot.WriteFieldEnd();
            }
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

    public partial class MsgGameShuttingDown : TBase
    {
        /// <summary>
        /// Message is field 1 and may be absent on the wire; OnReceive passes it, together with
        /// Time, to OnGameShuttingDown.
        /// </summary>
        public string Message { get; set; }
        // ms left before shutdown
        public long Time { get; set; }

        /// <summary>
        /// There is no constructor with arguments, because OnReceive only reads pushes and never
        /// builds them.
        /// </summary>
        public MsgGameShuttingDown()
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
                        if (field.Type == TType.String)
                            Message = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // Time must arrive as I64; a field 2 of another type is skipped and Time
                        // stays 0.
                        if (field.Type == TType.I64)
                            Time = iprot.ReadI64();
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
            oprot.WriteStructBegin(new TStruct("MsgGameShuttingDown"));
            if (Message != null)
            {
                oprot.WriteFieldBegin(new TField("Message", TType.String, 1));
                oprot.WriteString(Message);
                oprot.WriteFieldEnd();
            }
            // Time is written even when it is 0, so field 2 is always present; after Read, a 0
            // from a missing field and a 0 that was sent look the same.
            oprot.WriteFieldBegin(new TField("Time", TType.I64, 2));
            oprot.WriteI64(Time);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgGameAnnouncement : TBase
    {
        /// <summary>
        /// This is the only field; a message without it reaches OnGameAnnouncement with a null
        /// Message.
        /// </summary>
        public string Message { get; set; }

        public MsgGameAnnouncement()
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
                        if (field.Type == TType.String)
                            Message = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        // Skipping by wire type consumes the whole unknown value, even a nested
                        // struct or list, so the next ReadFieldBegin starts on a field header.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("MsgGameAnnouncement"));
            if (Message != null)
            {
                oprot.WriteFieldBegin(new TField("Message", TType.String, 1));
                oprot.WriteString(Message);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgGameDispatch : TBase
    {
        /// <summary>
        /// OnGameDispatch receives Type and Data untouched; nothing in this code interprets the
        /// bytes.
        /// </summary>
        public string Type { get; set; }
        public byte[] Data { get; set; }

        public MsgGameDispatch()
        {
        }

        /// <summary>
        /// The read loop is the same as in the other structs: IDs 1 and 2 both expect the String
        /// wire type, with Type read as text and Data read as bytes.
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
                            Type = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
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
            oprot.WriteStructBegin(new TStruct("MsgGameDispatch"));
            if (Type != null)
            {
                oprot.WriteFieldBegin(new TField("Type", TType.String, 1));
                oprot.WriteString(Type);
                oprot.WriteFieldEnd();
            }
            // A null Data is left out rather than written as a zero-length value.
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

    public partial class MsgGameUpdate : TBase
    {
        /// <summary>
        /// Game is field 1 here, but field 2 in RspGameProfile and field 4 in RspGameScriptRequest;
        /// IDs are numbered per struct, so each Read and Write pair must agree on its own
        /// numbering.
        /// </summary>
        public InfoGame Game { get; set; }
        public byte[] Profile { get; set; }

        public MsgGameUpdate()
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
                            // Each field 1 creates a new InfoGame, so a repeated field 1 replaces
                            // the earlier one instead of merging into it.
                            Game = new InfoGame();
                            Game.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.String)
                            Profile = iprot.ReadBinary();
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
            oprot.WriteStructBegin(new TStruct("MsgGameUpdate"));
            // Both fields are optional; with both null only the Stop marker is written, and Read
            // then yields an object whose Game and Profile are null.
            if (Game != null)
            {
                oprot.WriteFieldBegin(new TField("Game", TType.Struct, 1));
                Game.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (Profile != null)
            {
                oprot.WriteFieldBegin(new TField("Profile", TType.String, 2));
                oprot.WriteBinary(Profile);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }
}
