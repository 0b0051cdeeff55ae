// Generated from Protocol/Protocol.thrift (Thrift 0.9 C# style): keep the two in step.

using Thrift.Protocol;

namespace Playground.Protocol
{
    public partial class ReqSysInfo : TBase
    {
        /// <summary>
        /// Sets nothing, because ReqSysInfo has no fields: the request goes on the wire as an empty
        /// struct that holds only the Stop marker.
        /// </summary>
        public ReqSysInfo()
        {
        }

        /// <summary>
        /// Reads one struct from iprot. No field ID is known here, so every incoming field goes to
        /// the default branch and is dropped, and data from a sender that has added fields still
        /// decodes.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                // The Stop marker ends the field list. Write emits it through WriteFieldStop, so a
                // struct written by this class ends the loop on its first pass.
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    default:
                        // Skip moves past one value of the given wire type, nested structs and
                        // lists included, so the next ReadFieldBegin starts at a field header.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            // Only the envelope and the Stop marker are written; Read on the other side then sees
            // zero fields.
            oprot.WriteStructBegin(new TStruct("ReqSysInfo"));
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspSysInfo : TBase
    {
        /// <summary>
        /// Field 1. Stays null when the field is absent, and Write leaves a null value out.
        /// </summary>
        public string Vsn { get; set; }
        /// <summary>
        /// Field 2, carried as a 32-bit integer. Read casts it to Error without a range check, so a
        /// number with no named member is kept as that raw number.
        /// </summary>
        public Error Results { get; set; }

        public RspSysInfo()
        {
        }

        /// <summary>
        /// Fields are matched by ID, not by position. A known ID with an unexpected wire type is
        /// skipped and not read. Read does not clear the properties first, so on a reused object
        /// any field missing from the new data keeps its earlier value.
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
                        // The type check guards the read: a String value under ID 2 would be
                        // skipped, not misread as an integer.
                        if (field.Type == TType.String)
                            Vsn = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I32)
                            Results = (Error)iprot.ReadI32();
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
            oprot.WriteStructBegin(new TStruct("RspSysInfo"));
            // A null Vsn is left out, and the reader then keeps its default of null.
            if (Vsn != null)
            {
                oprot.WriteFieldBegin(new TField("Vsn", TType.String, 1));
                oprot.WriteString(Vsn);
                oprot.WriteFieldEnd();
            }
            // Results is a value type and is written on every call. When it was never set, it goes
            // out as (Error)0.
            oprot.WriteFieldBegin(new TField("Results", TType.I32, 2));
            oprot.WriteI32((int)Results);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqSysClockSync : TBase
    {
        // the client's estimate of server time, ms since 1970 UTC
        public long Time { get; set; }

        public ReqSysClockSync()
        {
        }

        /// <summary>
        /// Sets Time from the argument. The parameterless constructor leaves Time at 0.
        /// </summary>
        public ReqSysClockSync(long Time) : this()
        {
            this.Time = Time;
        }

        /// <summary>
        /// Reads only field 1 as a 64-bit integer. Any other ID is skipped, and so is field 1 when
        /// it carries another wire type, which leaves Time unchanged.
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
            oprot.WriteStructBegin(new TStruct("ReqSysClockSync"));
            // Time is written on every call, so a request that was never given a value sends 0.
            oprot.WriteFieldBegin(new TField("Time", TType.I64, 1));
            oprot.WriteI64(Time);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspSysClockSync : TBase
    {
        // server time minus Time, ms
        public long Delta { get; set; }

        public RspSysClockSync()
        {
        }

        /// <summary>
        /// Mirrors ReqSysClockSync.Read with Delta as field 1. A response without that field leaves
        /// Delta at 0, which looks the same as a real zero difference.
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
                            Delta = iprot.ReadI64();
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
            oprot.WriteStructBegin(new TStruct("RspSysClockSync"));
            // Delta is signed 64-bit, so a negative difference goes on the wire as is.
            oprot.WriteFieldBegin(new TField("Delta", TType.I64, 1));
            oprot.WriteI64(Delta);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgSysError : TBase
    {
        /// <summary>
        /// Field 1. It stays null when absent.
        /// </summary>
        public string Data { get; set; }
        public Error Results { get; set; }

        public MsgSysError()
        {
        }

        /// <summary>
        /// Same pattern as RspSysInfo.Read: a string under ID 1, an Error read as I32 under ID 2,
        /// and anything else skipped.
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
                            Data = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I32)
                            Results = (Error)iprot.ReadI32();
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
            oprot.WriteStructBegin(new TStruct("MsgSysError"));
            // Data is optional on the wire. Results follows on every call, even when it was never
            // set.
            if (Data != null)
            {
                oprot.WriteFieldBegin(new TField("Data", TType.String, 1));
                oprot.WriteString(Data);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Results", TType.I32, 2));
            oprot.WriteI32((int)Results);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqChatToken : TBase
    {
        /// <summary>
        /// Like ReqSysInfo, this request has no fields and is only an empty struct.
        /// </summary>
        public ReqChatToken()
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
            oprot.WriteStructBegin(new TStruct("ReqChatToken"));
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspChatToken : TBase
    {
        /// <summary>
        /// Field 1. It stays null when the response leaves it out.
        /// </summary>
        public string ChatIP { get; set; }
        /// <summary>
        /// Field 2, a 64-bit integer. It reads as 0 when the field is absent, which matches a sent
        /// 0.
        /// </summary>
        public long Token { get; set; }
        public Error Results { get; set; }

        public RspChatToken()
        {
        }

        /// <summary>
        /// Handles IDs 1 to 3, each only under its expected wire type. The values may arrive in any
        /// order, because the switch works on the ID alone.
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
                            ChatIP = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I64)
                            Token = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.I32)
                            Results = (Error)iprot.ReadI32();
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
            // Fields go out in ID order. ChatIP appears only when it is non-null, while Token and
            // Results are written on every call.
            oprot.WriteStructBegin(new TStruct("RspChatToken"));
            if (ChatIP != null)
            {
                oprot.WriteFieldBegin(new TField("ChatIP", TType.String, 1));
                oprot.WriteString(ChatIP);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Token", TType.I64, 2));
            oprot.WriteI64(Token);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Results", TType.I32, 3));
            oprot.WriteI32((int)Results);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }
}
