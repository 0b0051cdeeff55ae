// Generated from Protocol/Protocol.thrift (Thrift 0.9 C# style): keep the two in step.

using Thrift.Protocol;

namespace Playground.Protocol
{
    public partial class ReqGroupCreate : TBase
    {
        /// <summary>
        /// Request body sent by Group.RequestCreate. Field IDs 1 to 3 must match the peer's reader,
        /// because the compact protocol encodes only IDs and wire types, not property names.
        /// </summary>
        public string Name { get; set; }
        public string Type { get; set; }
        public byte[] Data { get; set; }

        /// <summary>
        /// The parameterless constructor lets the object be created empty and then filled by Read.
        /// The three-argument overload chains to it.
        /// </summary>
        public ReqGroupCreate()
        {
        }

        /// <summary>
        /// Stores the references as given. The Data array is not copied, so whatever it holds when
        /// Write runs is what gets sent.
        /// </summary>
        public ReqGroupCreate(string Name, string Type, byte[] Data) : this()
        {
            this.Name = Name;
            this.Type = Type;
            this.Data = Data;
        }

        /// <summary>
        /// Reads field headers until the Stop marker, assigning each known ID whose wire type
        /// matches and skipping everything else. A property whose field never arrives keeps its
        /// current value, which is null on a fresh object.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                // A Stop field ends the struct. Without this break the loop would keep reading
                // past the end of the struct.
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        // Checking the wire type before reading keeps a mismatch from misreading
                        // the stream. For example, a Name sent as I32 is skipped and Name stays
                        // null.
                        if (field.Type == TType.String)
                            Name = iprot.ReadString();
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
                        // Thrift binary data shares the String wire type, so field 3 is tested
                        // against TType.String but read with ReadBinary.
                        if (field.Type == TType.String)
                            Data = iprot.ReadBinary();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        // A field with an unknown ID is skipped whole, so a sender that writes
                        // extra fields still decodes here.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                // ReadFieldEnd runs after both the read path and the skip path, which keeps begin
                // and end calls paired for every field.
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes only non-null properties, each as a field header, its value and a field end,
        /// followed by a Stop marker. A null property is simply absent from the stream and reads
        /// back as null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqGroupCreate"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            if (Type != null)
            {
                oprot.WriteFieldBegin(new TField("Type", TType.String, 2));
                oprot.WriteString(Type);
                oprot.WriteFieldEnd();
            }
            if (Data != null)
            {
                // Data is written with the String wire type and WriteBinary, matching the String
                // check in Read. An empty array is still written, but a null array is omitted.
                oprot.WriteFieldBegin(new TField("Data", TType.String, 3));
                oprot.WriteBinary(Data);
                oprot.WriteFieldEnd();
            }
            // This Stop marker ends Read's loop on the receiving side. It is written even when
            // every property is null, which produces an empty struct.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspGroupCreate : TBase
    {
        /// <summary>
        /// Reply decoded by Group.OnReceive for RSP_GROUP_CREATE; its four properties become the
        /// ReqGroupCreateDel arguments. Result is an Error enum carried on the wire as an I32.
        /// </summary>
        public Error Result { get; set; }
        public string Name { get; set; }
        public PayloadPlayer Player { get; set; }
        public byte[] Data { get; set; }

        /// <summary>
        /// Only a parameterless constructor exists, because replies are built empty and then filled
        /// by Read.
        /// </summary>
        public RspGroupCreate()
        {
        }

        /// <summary>
        /// Reads up to four fields. Any subset may arrive and in any order, since the switch keys
        /// on the field ID alone.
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
                        // The I32 is cast to Error without a range check, so a number the enum
                        // does not define still lands in Result. If field 1 is absent, Result
                        // stays at the enum's zero value.
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.String)
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        // A Struct field gets a fresh PayloadPlayer, which reads its own fields
                        // from the same protocol. A field 3 sent with any other wire type is
                        // skipped and Player stays null.
                        if (field.Type == TType.Struct)
                        {
                            Player = new PayloadPlayer();
                            Player.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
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
            // ReadStructEnd follows the Stop break and balances the ReadStructBegin at the top.
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// For a reply with Result set, Name "g" and both Player and Data null, Write emits field
        /// 1, field 2 and Stop. Read on the other side then leaves Player and Data null, and
        /// OnReceive passes those nulls on to the callback.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("RspGroupCreate"));
            // Result is written unconditionally, unlike the other fields, because an enum cannot
            // be null. Every encoded reply therefore carries field 1.
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 2));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            if (Player != null)
            {
                oprot.WriteFieldBegin(new TField("Player", TType.Struct, 3));
                Player.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (Data != null)
            {
                oprot.WriteFieldBegin(new TField("Data", TType.String, 4));
                oprot.WriteBinary(Data);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqGroupProfile : TBase
    {
        /// <summary>
        /// Request body sent by Group.RequestProfile. It has only the two string fields and no byte
        /// payload.
        /// </summary>
        public string Name { get; set; }
        public string Type { get; set; }

        public ReqGroupProfile()
        {
        }

        public ReqGroupProfile(string Name, string Type) : this()
        {
            this.Name = Name;
            this.Type = Type;
        }

        /// <summary>
        /// Uses the same loop as the other readers, with IDs 1 and 2. An ID 3 from a sender that
        /// adds a field falls to the default case and is skipped.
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
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.String)
                            Type = iprot.ReadString();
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
        /// When both properties are null, only the struct framing and the Stop marker are written.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqGroupProfile"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            if (Type != null)
            {
                oprot.WriteFieldBegin(new TField("Type", TType.String, 2));
                oprot.WriteString(Type);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspGroupProfile : TBase
    {
        /// <summary>
        /// Reply for RSP_GROUP_PROFILE. OnReceive passes Profile and Result to ReqGroupProfileDel,
        /// and Profile stays raw bytes for the caller to interpret.
        /// </summary>
        public Error Result { get; set; }
        public byte[] Profile { get; set; }

        public RspGroupProfile()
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
                        // A missing or mistyped field 2 leaves Profile null. The callback receives
                        // that null in the same form as the null OnError passes.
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
            oprot.WriteStructBegin(new TStruct("RspGroupProfile"));
            // Result goes first and always; Profile follows only when it is non-null.
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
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

    public partial class ReqGroupScriptRequest : TBase
    {
        /// <summary>
        /// Request body for Group.RequestScriptRequest. It has the same three fields and IDs as
        /// ReqGroupCreate and ReqGroupScriptMessage, so the encodings are told apart only by the
        /// type code Group passes to Send.
        /// </summary>
        public string Name { get; set; }
        public string Type { get; set; }
        public byte[] Data { get; set; }

        public ReqGroupScriptRequest()
        {
        }

        public ReqGroupScriptRequest(string Name, string Type, byte[] Data) : this()
        {
            this.Name = Name;
            this.Type = Type;
            this.Data = Data;
        }

        /// <summary>
        /// Field order in the stream does not matter here; the switch on ID gives the same result
        /// whatever order the sender's Write used.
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
                            Name = iprot.ReadString();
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
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Null properties are left out, so a request built with a null Type reaches the peer with
        /// only fields 1 and 3.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqGroupScriptRequest"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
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
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspGroupScriptRequest : TBase
    {
        /// <summary>
        /// Reply for RSP_GROUP_SCRIPT_REQUEST, with five fields. Type and Data reach
        /// ReqGroupScriptDel as typeOut and dataOut, after Name and Group.
        /// </summary>
        public Error Result { get; set; }
        public string Name { get; set; }
        public PayloadGroup Group { get; set; }
        public string Type { get; set; }
        public byte[] Data { get; set; }

        public RspGroupScriptRequest()
        {
        }

        /// <summary>
        /// Field 3 nests a whole struct, so this loop runs around a complete inner read before it
        /// moves on to fields 4 and 5.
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
                        // On a fresh object, a Result that is absent or arrives with another wire
                        // type leaves the enum at its zero value.
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.String)
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        // Group is a fresh PayloadGroup filled by its own Read. Its fields end at
                        // the nested Stop marker, after which this loop continues with the next
                        // outer field.
                        if (field.Type == TType.Struct)
                        {
                            Group = new PayloadGroup();
                            Group.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.String)
                            Type = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 5:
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
        /// Writes field IDs in ascending order from 1 to 5, skipping nulls. A reply with only
        /// Result and Data set carries fields 1 and 5, and Read leaves Name, Group and Type null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("RspGroupScriptRequest"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 2));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            if (Group != null)
            {
                oprot.WriteFieldBegin(new TField("Group", TType.Struct, 3));
                Group.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (Type != null)
            {
                oprot.WriteFieldBegin(new TField("Type", TType.String, 4));
                oprot.WriteString(Type);
                oprot.WriteFieldEnd();
            }
            if (Data != null)
            {
                oprot.WriteFieldBegin(new TField("Data", TType.String, 5));
                oprot.WriteBinary(Data);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    // no reply
    public partial class ReqGroupScriptMessage : TBase
    {
        /// <summary>
        /// Sent by Group.RequestScriptMessage with a null callback. Its bytes are identical to a
        /// ReqGroupScriptRequest with the same values, so only the type code separates the two.
        /// </summary>
        public string Name { get; set; }
        public string Type { get; set; }
        public byte[] Data { get; set; }

        public ReqGroupScriptMessage()
        {
        }

        public ReqGroupScriptMessage(string Name, string Type, byte[] Data) : this()
        {
            this.Name = Name;
            this.Type = Type;
            this.Data = Data;
        }

        /// <summary>
        /// Reads the same three IDs as ReqGroupScriptRequest, with the same String check on the
        /// binary field 3.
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
                            Name = iprot.ReadString();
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
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Fields are written in ID order, and each one is omitted when null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqGroupScriptMessage"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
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
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqGroupRegister : TBase
    {
        /// <summary>
        /// Single-field request for Group.RequestRegister. A null Name is not written, so the peer
        /// then receives an empty struct.
        /// </summary>
        public string Name { get; set; }

        public ReqGroupRegister()
        {
        }

        public ReqGroupRegister(string Name) : this()
        {
            this.Name = Name;
        }

        /// <summary>
        /// With only one known ID, every other field in the stream is skipped.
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
                            Name = iprot.ReadString();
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
            oprot.WriteStructBegin(new TStruct("ReqGroupRegister"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspGroupRegister : TBase
    {
        /// <summary>
        /// Reply for RSP_GROUP_REGISTER. It shares its three fields and IDs with RspGroupSync and
        /// RspGroupUnregister, which lets OnReceive hand all three to the same ReqGroupDel.
        /// </summary>
        public Error Result { get; set; }
        public string Name { get; set; }
        public PayloadGroup Group { get; set; }

        public RspGroupRegister()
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
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        // Only a Struct wire type creates the PayloadGroup. Otherwise Group stays
                        // null, exactly as it does when the field is absent.
                        if (field.Type == TType.Struct)
                        {
                            Group = new PayloadGroup();
                            Group.Read(iprot);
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
        /// Result is always written; Name and Group are written only when non-null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("RspGroupRegister"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 2));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            if (Group != null)
            {
                oprot.WriteFieldBegin(new TField("Group", TType.Struct, 3));
                Group.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqGroupSync : TBase
    {
        /// <summary>
        /// Request body for Group.RequestSync, encoded the same way as ReqGroupRegister and
        /// ReqGroupUnregister.
        /// </summary>
        public string Name { get; set; }

        public ReqGroupSync()
        {
        }

        public ReqGroupSync(string Name) : this()
        {
            this.Name = Name;
        }

        /// <summary>
        /// Reads only field 1. Any other ID, or a field 1 that is not a String, is skipped and
        /// leaves Name unchanged.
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
                            Name = iprot.ReadString();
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
        /// A null Name produces a struct with nothing but the Stop marker.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqGroupSync"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspGroupSync : TBase
    {
        /// <summary>
        /// Reply for RSP_GROUP_SYNC, decoded into the group name and a PayloadGroup record for the
        /// ReqGroupDel callback.
        /// </summary>
        public Error Result { get; set; }
        public string Name { get; set; }
        public PayloadGroup Group { get; set; }

        public RspGroupSync()
        {
        }

        /// <summary>
        /// Same three-field read as RspGroupRegister. The two differ only in the type code
        /// OnReceive switched on before choosing this class.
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
                        if (field.Type == TType.String)
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.Struct)
                        {
                            // When field 3 is present, Group is replaced by a new object rather
                            // than merged into the old one. When it is absent, an earlier value on
                            // a reused instance is kept.
                            Group = new PayloadGroup();
                            Group.Read(iprot);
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
        /// Result is written first as an I32, then Name and Group when they are set.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("RspGroupSync"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 2));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            if (Group != null)
            {
                oprot.WriteFieldBegin(new TField("Group", TType.Struct, 3));
                Group.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqGroupUnregister : TBase
    {
        /// <summary>
        /// Request body for Group.RequestUnregister, carrying the group name as field 1.
        /// </summary>
        public string Name { get; set; }

        public ReqGroupUnregister()
        {
        }

        public ReqGroupUnregister(string Name) : this()
        {
            this.Name = Name;
        }

        /// <summary>
        /// Reads only the name. Unknown IDs and mistyped fields are skipped without error.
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
                            Name = iprot.ReadString();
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
            oprot.WriteStructBegin(new TStruct("ReqGroupUnregister"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspGroupUnregister : TBase
    {
        /// <summary>
        /// Reply for RSP_GROUP_UNREGISTER. The Group property is passed to the callback as it
        /// stands, which is null when the field was absent.
        /// </summary>
        public Error Result { get; set; }
        public string Name { get; set; }
        public PayloadGroup Group { get; set; }

        public RspGroupUnregister()
        {
        }

        /// <summary>
        /// Reads fields until Stop, in the same way as the register and sync replies.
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
                        // A Result sent with another wire type is skipped, leaving the enum at its
                        // zero value on a fresh object.
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.String)
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.Struct)
                        {
                            Group = new PayloadGroup();
                            Group.Read(iprot);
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
            oprot.WriteStructBegin(new TStruct("RspGroupUnregister"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 2));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            if (Group != null)
            {
                oprot.WriteFieldBegin(new TField("Group", TType.Struct, 3));
                Group.Write(oprot);
                oprot.WriteFieldEnd();
            }
            // Stop closes the struct after field 3. A nested Group has already ended with its own
            // Stop, written inside Group.Write before this one.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }
}
