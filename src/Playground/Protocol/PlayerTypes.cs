// Generated from Protocol/Protocol.thrift (Thrift 0.9 C# style): keep the two in step.

using Thrift.Protocol;

namespace Playground.Protocol
{
    public partial class ReqPlayerLogin : TBase
    {
        /// <summary>
        /// GKey and PKey have no set flag: Write always emits them, so a 0 is sent as 0 and the
        /// receiver cannot tell it from a field that was never filled.
        /// </summary>
        public long GKey { get; set; }
        public long PKey { get; set; }
        /// <summary>
        /// Optional on the wire: when null, Write leaves this field out and a reader keeps its
        /// property null.
        /// </summary>
        public string Token { get; set; }
        // account name or Google Play id
        public string AccountKey { get; set; }

        public ReqPlayerLogin()
        {
        }

        /// <summary>
        /// Parameter names match the property names, so each assignment needs this; the chained
        /// empty constructor has no body and sets nothing else.
        /// </summary>
        public ReqPlayerLogin(long GKey, long PKey, string Token, string AccountKey) : this()
        {
            this.GKey = GKey;
            this.PKey = PKey;
            this.Token = Token;
            this.AccountKey = AccountKey;
        }

        /// <summary>
        /// Fields may arrive in any order and are matched by numeric ID only, not by name; a field
        /// that never arrives keeps its default (0 or null), since nothing here resets the
        /// properties first.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                // Stop marks the end of this struct's fields; breaking here before ReadFieldEnd
                // matches how Write ends with WriteFieldStop rather than a field.
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        // A field 1 with any wire type other than I64 is skipped, not converted,
                        // so GKey stays at its earlier value instead of the read failing.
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
                        // Token and AccountKey are read as strings; a byte[] field would use
                        // ReadBinary even though both share TType.String on the wire.
                        if (field.Type == TType.String)
                            Token = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.String)
                            AccountKey = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        // Unknown IDs are skipped whole, nested structs included, so a peer
                        // sending extra fields still decodes the ones this class knows.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                // Every field read is closed with ReadFieldEnd, and the loop as a whole with
                // ReadStructEnd below, keeping begin and end calls paired for protocols that track
                // nesting.
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Example: new ReqPlayerLogin(7, 9, "t", null) writes field 1 = 7, field 2 = 9, field 3 =
        /// "t", then Stop; with no field 4, Read on the other side leaves AccountKey null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqPlayerLogin"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            if (Token != null)
            {
                oprot.WriteFieldBegin(new TField("Token", TType.String, 3));
                oprot.WriteString(Token);
                oprot.WriteFieldEnd();
            }
            if (AccountKey != null)
            {
                oprot.WriteFieldBegin(new TField("AccountKey", TType.String, 4));
                oprot.WriteString(AccountKey);
                oprot.WriteFieldEnd();
            }
            // The Stop marker is what ends Read's loop on the other side; without it the reader
            // would run on into the bytes that follow.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspPlayerLogin : TBase
    {
        /// <summary>
        /// Read casts the raw I32 straight to Error; C# does not check the cast, so a number with
        /// no matching Error member is kept as is.
        /// </summary>
        public Error Result { get; set; }
        // server time, ms since 1970 UTC
        public long RemoteTime { get; set; }
        /// <summary>
        /// Stays null unless field 3 arrives as a struct; Player.OnReceive swaps a null here for an
        /// empty PayloadPlayer.
        /// </summary>
        public PayloadPlayer Player { get; set; }
        public InfoMailbox Mailbox { get; set; }

        public RspPlayerLogin()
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
                        // Result is matched as I32 because Write sends the enum as its int value.
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            RemoteTime = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.Struct)
                        {
                            // A new PayloadPlayer is made for each field 3 seen, so a repeated
                            // field replaces the earlier one rather than merging into it.
                            Player = new PayloadPlayer();
                            Player.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.Struct)
                        {
                            // The mailbox is read the same way as the player payload; a missing
                            // field 4 leaves Mailbox null and it is passed on to the login
                            // delegate as null.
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

        /// <summary>
        /// Result and RemoteTime are always written, so even a default instance sends Result 0 and
        /// RemoteTime 0; Player and Mailbox only when non-null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("RspPlayerLogin"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("RemoteTime", TType.I64, 2));
            oprot.WriteI64(RemoteTime);
            oprot.WriteFieldEnd();
            if (Player != null)
            {
                oprot.WriteFieldBegin(new TField("Player", TType.Struct, 3));
                Player.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (Mailbox != null)
            {
                oprot.WriteFieldBegin(new TField("Mailbox", TType.Struct, 4));
                Mailbox.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqPlayerLogout : TBase
    {
        /// <summary>
        /// The only field; when null, Write sends an empty struct (just Stop) and Read leaves Token
        /// null.
        /// </summary>
        public string Token { get; set; }

        public ReqPlayerLogout()
        {
        }

        public ReqPlayerLogout(string Token) : this()
        {
            this.Token = Token;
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
                    // A field 1 with a non-string type is skipped, leaving Token as it was.
                    case 1:
                        if (field.Type == TType.String)
                            Token = iprot.ReadString();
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
            oprot.WriteStructBegin(new TStruct("ReqPlayerLogout"));
            // Example: new ReqPlayerLogout("t") writes field 1 = "t" then Stop; new
            // ReqPlayerLogout(null) writes only Stop.
            if (Token != null)
            {
                oprot.WriteFieldBegin(new TField("Token", TType.String, 1));
                oprot.WriteString(Token);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspPlayerLogout : TBase
    {
        /// <summary>
        /// Like every reply Result here, read via an unchecked cast from I32.
        /// </summary>
        public Error Result { get; set; }

        public RspPlayerLogout()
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
            // Result is always written as field 1, so a default instance sends Result 0.
            oprot.WriteStructBegin(new TStruct("RspPlayerLogout"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    // one profile of a player, by type ("public")
    public partial class ReqPlayerProfile : TBase
    {
        /// <summary>
        /// PKey is always written as field 1, so a 0 reaches the server as 0; Type is left out when
        /// null.
        /// </summary>
        public long PKey { get; set; }
        public string Type { get; set; }

        public ReqPlayerProfile()
        {
        }

        /// <summary>
        /// Same property-named parameters as ReqPlayerLogin, hence the this-qualified assignments.
        /// </summary>
        public ReqPlayerProfile(long PKey, string Type) : this()
        {
            this.PKey = PKey;
            this.Type = Type;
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
                        // PKey must come as I64; any other type for field 1 is skipped and PKey
                        // keeps its default 0.
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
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

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqPlayerProfile"));
            // PKey goes out before the optional Type, but Read on the other side does not depend
            // on field order.
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 1));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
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

    public partial class RspPlayerProfile : TBase
    {
        public Error Result { get; set; }
        /// <summary>
        /// Raw bytes: sent under TType.String but read and written with the binary calls, so no
        /// text decoding is applied.
        /// </summary>
        public byte[] Profile { get; set; }

        public RspPlayerProfile()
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
                        // Binary fields share the String wire type, so the type check is
                        // TType.String even though ReadBinary returns a byte[].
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
            oprot.WriteStructBegin(new TStruct("RspPlayerProfile"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // A null Profile leaves field 2 out, and the delegate in Player.OnReceive then
            // receives null.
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

    // the whole player record
    public partial class ReqPlayerInfo : TBase
    {
        /// <summary>
        /// The only field, always written, so ReqPlayerInfo(0) still sends PKey = 0.
        /// </summary>
        public long PKey { get; set; }

        public ReqPlayerInfo()
        {
        }

        public ReqPlayerInfo(long PKey) : this()
        {
            this.PKey = PKey;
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
                    // A missing or mistyped field 1 leaves PKey at 0.
                    case 1:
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

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqPlayerInfo"));
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 1));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspPlayerInfo : TBase
    {
        public Error Result { get; set; }
        /// <summary>
        /// Field 2; Player.OnReceive substitutes an empty payload when it is null.
        /// </summary>
        public PayloadPlayer Player { get; set; }

        public RspPlayerInfo()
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
                            // Fresh instance per occurrence, as in RspPlayerLogin, so a repeated
                            // field 2 replaces the earlier one.
                            Player = new PayloadPlayer();
                            Player.Read(iprot);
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
            // Result always written as field 1; Player as field 2 only when non-null.
            oprot.WriteStructBegin(new TStruct("RspPlayerInfo"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Player != null)
            {
                oprot.WriteFieldBegin(new TField("Player", TType.Struct, 2));
                Player.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqPlayerGroupJoin : TBase
    {
        /// <summary>
        /// Name is text (ReadString); Data is opaque bytes (ReadBinary), though both use
        /// TType.String on the wire.
        /// </summary>
        public string Name { get; set; }
        public byte[] Data { get; set; }

        public ReqPlayerGroupJoin()
        {
        }

        /// <summary>
        /// Data is stored as the array passed in; later changes to that array before Write runs are
        /// what gets sent.
        /// </summary>
        public ReqPlayerGroupJoin(string Name, byte[] Data) : this()
        {
            this.Name = Name;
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
                        if (field.Type == TType.String)
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // Field 2 is read as binary, so arbitrary bytes, not only valid text,
                        // survive the round trip.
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
        /// Both fields are optional: an instance with Name and Data null writes only Stop, and the
        /// reader leaves both null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqPlayerGroupJoin"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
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

    public partial class RspPlayerGroupJoin : TBase
    {
        /// <summary>
        /// Field IDs: 1 Result, 2 Name, 3 Player, 4 Data, the same layout as RspPlayerGroupLeave.
        /// </summary>
        public Error Result { get; set; }
        public string Name { get; set; }
        public PayloadPlayer Player { get; set; }
        public byte[] Data { get; set; }

        public RspPlayerGroupJoin()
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
                        // Name comes back in the reply, which is what lets one ReqPlayerGroupDel
                        // tell groups apart.
                        if (field.Type == TType.String)
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.Struct)
                        {
                            // A new payload for each field 3; no field 3 leaves Player null, and
                            // Player.OnReceive passes that null on.
                            Player = new PayloadPlayer();
                            Player.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        // Data is field 4 here, after Player; the reply's Data is the server's,
                        // not an echo of the request's Data.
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
            oprot.WriteStructBegin(new TStruct("RspPlayerGroupJoin"));
            // Only Result is unconditional; Name, Player and Data are each left out when null.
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

    public partial class ReqPlayerGroupLeave : TBase
    {
        /// <summary>
        /// Same field layout as ReqPlayerGroupJoin: 1 Name, 2 Data, both optional.
        /// </summary>
        public string Name { get; set; }
        public byte[] Data { get; set; }

        public ReqPlayerGroupLeave()
        {
        }

        /// <summary>
        /// Property-named parameters again, assigned through this.
        /// </summary>
        public ReqPlayerGroupLeave(string Name, byte[] Data) : this()
        {
            this.Name = Name;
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
                        // Name must arrive as a string; anything else for field 1 is skipped and
                        // Name stays null.
                        if (field.Type == TType.String)
                            Name = iprot.ReadString();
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
            // Both fields are left out when null, so the smallest message is a lone Stop.
            oprot.WriteStructBegin(new TStruct("ReqPlayerGroupLeave"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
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

    public partial class RspPlayerGroupLeave : TBase
    {
        /// <summary>
        /// Field IDs match RspPlayerGroupJoin exactly, so both replies decode the same way and feed
        /// the same delegate type.
        /// </summary>
        public Error Result { get; set; }
        public string Name { get; set; }
        public PayloadPlayer Player { get; set; }
        public byte[] Data { get; set; }

        public RspPlayerGroupLeave()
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
                // Dispatches on ID only; a reply missing some IDs simply leaves those properties
                // at null or Result 0.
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
                            // A fresh PayloadPlayer each time field 3 appears.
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
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            // Result always written; the three reference fields only when set.
            oprot.WriteStructBegin(new TStruct("RspPlayerGroupLeave"));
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

    public partial class ReqPlayerScriptRequest : TBase
    {
        /// <summary>
        /// Type names the script to run; Data is its opaque input.
        /// </summary>
        public string Type { get; set; }
        public byte[] Data { get; set; }

        public ReqPlayerScriptRequest()
        {
        }

        public ReqPlayerScriptRequest(string Type, byte[] Data) : this()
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
                switch (field.ID)
                {
                    case 1:
                        // Type is text and Data binary, though both share the String wire type, so
                        // only the ID tells them apart.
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
            // Either field may be left out when null; the reader then keeps it null.
            oprot.WriteStructBegin(new TStruct("ReqPlayerScriptRequest"));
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

    // Player: the player record after the script ran (may be absent)
    public partial class RspPlayerScriptRequest : TBase
    {
        /// <summary>
        /// Field IDs differ from the group replies: here 3 is Data and 4 is Player, while there 3
        /// is Player and 4 is Data, so case blocks can't be copied between them unchanged.
        /// </summary>
        public Error Result { get; set; }
        public string Type { get; set; }
        public byte[] Data { get; set; }
        public PayloadPlayer Player { get; set; }

        public RspPlayerScriptRequest()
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
                        // Type in the reply is the script's output type, passed to the delegate as
                        // typeOut.
                        if (field.Type == TType.String)
                            Type = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        // Read as binary under field 3; arrives at the delegate as dataOut.
                        if (field.Type == TType.String)
                            Data = iprot.ReadBinary();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.Struct)
                        {
                            // Field 4 gets a fresh PayloadPlayer; Player.OnReceive forwards it
                            // with no empty-payload substitution.
                            Player = new PayloadPlayer();
                            Player.Read(iprot);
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
            // Only Result is unconditional; Type, Data and Player follow in ID order when set.
            oprot.WriteStructBegin(new TStruct("RspPlayerScriptRequest"));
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
            if (Player != null)
            {
                oprot.WriteFieldBegin(new TField("Player", TType.Struct, 4));
                Player.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    // no reply
    public partial class ReqPlayerScriptMessage : TBase
    {
        /// <summary>
        /// Same two fields with the same IDs as ReqPlayerScriptRequest; only the struct and the
        /// CommType it is sent under differ.
        /// </summary>
        public string Type { get; set; }
        public byte[] Data { get; set; }

        public ReqPlayerScriptMessage()
        {
        }

        public ReqPlayerScriptMessage(string Type, byte[] Data) : this()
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
                switch (field.ID)
                {
                    case 1:
                        // Field 1 must be a string; any other type is skipped and Type stays null.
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
            // Both fields are optional, as in ReqPlayerScriptRequest.
            oprot.WriteStructBegin(new TStruct("ReqPlayerScriptMessage"));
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

    public partial class ReqPlayerSetName : TBase
    {
        /// <summary>
        /// The only field; null sends an empty struct.
        /// </summary>
        public string Name { get; set; }

        public ReqPlayerSetName()
        {
        }

        public ReqPlayerSetName(string Name) : this()
        {
            this.Name = Name;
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
                        // A non-string field 1 is skipped, leaving Name null.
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
            // Example: new ReqPlayerSetName("x") writes field 1 = "x" then Stop; a null name
            // writes only Stop.
            oprot.WriteStructBegin(new TStruct("ReqPlayerSetName"));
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

    public partial class RspPlayerSetName : TBase
    {
        /// <summary>
        /// Like RspPlayerLogout, the reply holds Result alone, read by an unchecked cast.
        /// </summary>
        public Error Result { get; set; }

        public RspPlayerSetName()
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
            // Always writes field 1, so a default instance reports Result 0.
            oprot.WriteStructBegin(new TStruct("RspPlayerSetName"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgPlayerUpdate : TBase
    {
        /// <summary>
        /// Not replaced when null: Player.OnReceive passes it to OnPlayerUpdate as is.
        /// </summary>
        public PayloadPlayer Player { get; set; }

        public MsgPlayerUpdate()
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
                            // A repeated field 1 replaces the earlier payload, as in every
                            // struct-valued field here.
                            Player = new PayloadPlayer();
                            Player.Read(iprot);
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
            // A null Player makes an empty struct: only Stop is written.
            oprot.WriteStructBegin(new TStruct("MsgPlayerUpdate"));
            if (Player != null)
            {
                oprot.WriteFieldBegin(new TField("Player", TType.Struct, 1));
                Player.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgPlayerDispatch : TBase
    {
        /// <summary>
        /// Type is text and Data opaque bytes, both passed straight to OnPlayerDispatch.
        /// </summary>
        public string Type { get; set; }
        public byte[] Data { get; set; }

        public MsgPlayerDispatch()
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
                            Type = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // Field 2 read as binary, so any byte sequence comes through unchanged.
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
            // Either field is left out when null; the reader keeps it null.
            oprot.WriteStructBegin(new TStruct("MsgPlayerDispatch"));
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

    public partial class MsgPlayerTerminate : TBase
    {
        /// <summary>
        /// Text read with ReadString; left null when the push omits field 1, and passed to
        /// OnPlayerTerminate that way.
        /// </summary>
        public string Reason { get; set; }

        public MsgPlayerTerminate()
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
                            Reason = iprot.ReadString();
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
            // Only Reason, and only when non-null.
            oprot.WriteStructBegin(new TStruct("MsgPlayerTerminate"));
            if (Reason != null)
            {
                oprot.WriteFieldBegin(new TField("Reason", TType.String, 1));
                oprot.WriteString(Reason);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgPlayerReset : TBase
    {
        /// <summary>
        /// Unlike MsgPlayerUpdate, a null here is swapped for an empty payload by Player.OnReceive
        /// before handlers see it.
        /// </summary>
        public PayloadPlayer Player { get; set; }

        public MsgPlayerReset()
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
                            // A fresh PayloadPlayer per field 1, read in place from the same
                            // protocol.
                            Player = new PayloadPlayer();
                            Player.Read(iprot);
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
            // Writes just Stop when Player is null.
            oprot.WriteStructBegin(new TStruct("MsgPlayerReset"));
            if (Player != null)
            {
                oprot.WriteFieldBegin(new TField("Player", TType.Struct, 1));
                Player.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgPlayerGroupJoined : TBase
    {
        /// <summary>
        /// Name is the group; PKey and PName identify the member. PKey has no set flag, so it reads
        /// as 0 when field 2 is absent.
        /// </summary>
        public string Name { get; set; }
        public long PKey { get; set; }
        public string PName { get; set; }

        public MsgPlayerGroupJoined()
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
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // A field 2 with any type other than I64 is skipped and PKey stays 0.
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
            oprot.WriteStructBegin(new TStruct("MsgPlayerGroupJoined"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            // PKey is written unconditionally between the two optional strings, so every encoded
            // message carries field 2.
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            if (PName != null)
            {
                oprot.WriteFieldBegin(new TField("PName", TType.String, 3));
                oprot.WriteString(PName);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgPlayerGroupLeft : TBase
    {
        /// <summary>
        /// Same IDs and types as MsgPlayerGroupJoined: 1 Name, 2 PKey, 3 PName.
        /// </summary>
        public string Name { get; set; }
        public long PKey { get; set; }
        public string PName { get; set; }

        public MsgPlayerGroupLeft()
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
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // PKey must arrive as I64 or it is skipped and left at 0.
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
            oprot.WriteStructBegin(new TStruct("MsgPlayerGroupLeft"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            // PKey is always written, even when 0, so the reader always sets it.
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            if (PName != null)
            {
                oprot.WriteFieldBegin(new TField("PName", TType.String, 3));
                oprot.WriteString(PName);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }
}
