// Generated from Protocol/Protocol.thrift (Thrift 0.9 C# style): keep the two in step.

using System.Collections.Generic;
using Thrift.Protocol;

namespace Playground.Protocol
{
    public partial class ReqLeaderboardsInfo : TBase
    {
        /// <summary>
        /// Empty request: there are no fields to set, and Write emits only the stop marker, so the
        /// body is an empty struct.
        /// </summary>
        public ReqLeaderboardsInfo()
        {
        }

        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            // Loops field by field until the Stop marker; with no known IDs, every field that
            // arrives is skipped rather than rejected.
            while (true)
            {
                // ReadFieldBegin yields the next field's type and ID; a Stop type ends the struct
                // and has no ID to dispatch on.
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    default:
                        // Skip consumes one whole value of the given type, nested structs and
                        // lists included, so the stream lines up on the next field header.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                // Every ReadFieldBegin is paired with ReadFieldEnd, and ReadStructBegin with
                // ReadStructEnd, so the protocol's nesting state stays balanced.
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqLeaderboardsInfo"));
            // The stop marker is what Read's Stop check waits for; without it a reader would run
            // on into whatever bytes follow the struct.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspLeaderboardsInfo : TBase
    {
        /// <summary>
        /// Reply status, carried as field 1 with wire type I32.
        /// </summary>
        public Error Result { get; set; }
        /// <summary>
        /// Null when field 2 was absent, an empty list when it was sent with no items; Write keeps
        /// that difference by omitting only a null list.
        /// </summary>
        public List<InfoLeaderboard> Leaderboards { get; set; }

        /// <summary>
        /// Both properties start at their defaults, Result as 0 and Leaderboards as null, until
        /// Read or the caller sets them.
        /// </summary>
        public RspLeaderboardsInfo()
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
                        // Both the ID and the wire type must match: a field 1 sent with another
                        // type is skipped and Result keeps its value, the enum's zero for a new
                        // instance. The (Error) cast accepts any int, including one with no named
                        // member.
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.List)
                        {
                            // A fresh list replaces any earlier one, so reading into a reused
                            // instance does not append to old entries.
                            Leaderboards = new List<InfoLeaderboard>();
                            // The list header gives the element count; a count of 3, for example,
                            // makes the loop read three InfoLeaderboard structs back to back.
                            TList _list1 = iprot.ReadListBegin();
                            for (int _i2 = 0; _i2 < _list1.Count; ++_i2)
                            {
                                InfoLeaderboard _elem3;
                                _elem3 = new InfoLeaderboard();
                                // Each element reads its own fields up to its own stop marker,
                                // leaving the stream at the next element or at the list's end.
                                _elem3.Read(iprot);
                                Leaderboards.Add(_elem3);
                            }
                            // Closes the list before control returns to the field loop; it pairs
                            // with ReadListBegin like the field and struct calls do.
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
            oprot.WriteStructBegin(new TStruct("RspLeaderboardsInfo"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            // Result is written every time, so an unset value goes out as 0.
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // A null list writes no field 2 at all; the reader then leaves its own list null.
            if (Leaderboards != null)
            {
                oprot.WriteFieldBegin(new TField("Leaderboards", TType.List, 2));
                // The header fixes element type and count before any element is written; changing
                // the list while the foreach runs would throw InvalidOperationException.
                oprot.WriteListBegin(new TList(TType.Struct, Leaderboards.Count));
                foreach (InfoLeaderboard _iter4 in Leaderboards)
                {
                    _iter4.Write(oprot);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            // Written after the optional field so it ends the struct whether or not field 2 was
            // sent.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqLeaderboardInfo : TBase
    {
        public string Name { get; set; }

        public ReqLeaderboardInfo()
        {
        }

        /// <summary>
        /// The parameter has the property's name, so this. is needed to assign the property; this()
        /// runs the empty constructor first.
        /// </summary>
        public ReqLeaderboardInfo(string Name) : this()
        {
            this.Name = Name;
        }

        /// <summary>
        /// Fields not present on the wire are left untouched, so Read fills only what arrives.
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
                        // A Name sent with any type other than String is skipped, leaving Name
                        // null on a new instance.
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
            oprot.WriteStructBegin(new TStruct("ReqLeaderboardInfo"));
            // String fields are optional on the wire: a null Name writes no field 1, and a reader
            // then leaves its Name null.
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

    public partial class RspLeaderboardInfo : TBase
    {
        public Error Result { get; set; }
        /// <summary>
        /// Single nested struct in field 2; null when the reply leaves it out.
        /// </summary>
        public InfoLeaderboard Leaderboard { get; set; }

        public RspLeaderboardInfo()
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
                            Leaderboard = new InfoLeaderboard();
                            // The nested struct reads itself in place, consuming its fields
                            // through its own stop marker before the outer loop asks for the next
                            // field.
                            Leaderboard.Read(iprot);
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
            oprot.WriteStructBegin(new TStruct("RspLeaderboardInfo"));
            // As in the list replies, Result is always present and the payload field is optional.
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // A reply carrying only a status may leave Leaderboard null, in which case field 2 is
            // not written.
            if (Leaderboard != null)
            {
                oprot.WriteFieldBegin(new TField("Leaderboard", TType.Struct, 2));
                Leaderboard.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    // ranks from Start to End
    public partial class ReqLeaderboardQueryRank : TBase
    {
        /// <summary>
        /// Field IDs follow declaration order: Name 1, IncludeProfile 2, Asc 3, Start 4, End 5. IDs
        /// are per struct, and ReqLeaderboardEntityInfo numbers Asc and IncludeProfile differently.
        /// </summary>
        public string Name { get; set; }
        public bool IncludeProfile { get; set; }
        public bool Asc { get; set; }
        public int Start { get; set; }
        public int End { get; set; }

        public ReqLeaderboardQueryRank()
        {
        }

        /// <summary>
        /// Parameters come in field-ID order; Leaderboard.RequestLeaderboardQueryRank passes board,
        /// includeProfile, asc, start and end to match.
        /// </summary>
        public ReqLeaderboardQueryRank(string Name, bool IncludeProfile, bool Asc, int Start, int End) : this()
        {
            this.Name = Name;
            this.IncludeProfile = IncludeProfile;
            this.Asc = Asc;
            this.Start = Start;
            this.End = End;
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
                // Fields are matched by ID, not by position, so a sender may emit them in any
                // order and the result is the same.
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.String)
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.Bool)
                            IncludeProfile = iprot.ReadBool();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.Bool)
                            Asc = iprot.ReadBool();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        // For example, a Start sent as I64 fails this test, is skipped, and Start
                        // stays 0.
                        if (field.Type == TType.I32)
                            Start = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 5:
                        if (field.Type == TType.I32)
                            End = iprot.ReadI32();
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
            oprot.WriteStructBegin(new TStruct("ReqLeaderboardQueryRank"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            // The bool and int fields are always written, so an unset IncludeProfile or Asc goes
            // out as false and an unset Start or End as 0.
            oprot.WriteFieldBegin(new TField("IncludeProfile", TType.Bool, 2));
            oprot.WriteBool(IncludeProfile);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Asc", TType.Bool, 3));
            oprot.WriteBool(Asc);
            oprot.WriteFieldEnd();
            // Start and End are sent as given; nothing here checks that Start is not past End.
            oprot.WriteFieldBegin(new TField("Start", TType.I32, 4));
            oprot.WriteI32(Start);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("End", TType.I32, 5));
            oprot.WriteI32(End);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspLeaderboardQueryRank : TBase
    {
        /// <summary>
        /// Same field layout as RspLeaderboardQueryScore, Result as 1 and Entities as 2;
        /// Leaderboard hands both to the same delegate type.
        /// </summary>
        public Error Result { get; set; }
        public List<LeaderboardEntity> Entities { get; set; }

        public RspLeaderboardQueryRank()
        {
        }

        /// <summary>
        /// Read never clears a property whose field is missing, so a decoded reply without field 2
        /// keeps Entities null.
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
                        if (field.Type == TType.List)
                        {
                            // Replaces any earlier list; a list sent with zero items yields an
                            // empty, non-null Entities.
                            Entities = new List<LeaderboardEntity>();
                            TList _list5 = iprot.ReadListBegin();
                            for (int _i6 = 0; _i6 < _list5.Count; ++_i6)
                            {
                                LeaderboardEntity _elem7;
                                _elem7 = new LeaderboardEntity();
                                _elem7.Read(iprot);
                                // Entries are appended in stream order, so the list keeps the
                                // order the sender wrote them in.
                                Entities.Add(_elem7);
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
            oprot.WriteStructBegin(new TStruct("RspLeaderboardQueryRank"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // Null Entities omits field 2, so the other side sees no list rather than an empty
            // one.
            if (Entities != null)
            {
                oprot.WriteFieldBegin(new TField("Entities", TType.List, 2));
                oprot.WriteListBegin(new TList(TType.Struct, Entities.Count));
                foreach (LeaderboardEntity _iter8 in Entities)
                {
                    _iter8.Write(oprot);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    // scores from Start to End
    public partial class ReqLeaderboardQueryScore : TBase
    {
        /// <summary>
        /// Field IDs and types match ReqLeaderboardQueryRank exactly; apart from the type name,
        /// only the name passed to WriteStructBegin differs.
        /// </summary>
        public string Name { get; set; }
        public bool IncludeProfile { get; set; }
        public bool Asc { get; set; }
        public int Start { get; set; }
        public int End { get; set; }

        public ReqLeaderboardQueryScore()
        {
        }

        /// <summary>
        /// Same parameter order as the rank request: Name, IncludeProfile, Asc, Start, End.
        /// </summary>
        public ReqLeaderboardQueryScore(string Name, bool IncludeProfile, bool Asc, int Start, int End) : this()
        {
            this.Name = Name;
            this.IncludeProfile = IncludeProfile;
            this.Asc = Asc;
            this.Start = Start;
            this.End = End;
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
                // Cases 1 to 5 mirror the rank request; any other ID is skipped, so extra fields
                // are ignored rather than failing the read.
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.String)
                            Name = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.Bool)
                            IncludeProfile = iprot.ReadBool();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.Bool)
                            Asc = iprot.ReadBool();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.I32)
                            Start = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 5:
                        if (field.Type == TType.I32)
                            End = iprot.ReadI32();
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
            oprot.WriteStructBegin(new TStruct("ReqLeaderboardQueryScore"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            // Always written, so a receiver cannot tell an explicit false from a value the caller
            // never set.
            oprot.WriteFieldBegin(new TField("IncludeProfile", TType.Bool, 2));
            oprot.WriteBool(IncludeProfile);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Asc", TType.Bool, 3));
            oprot.WriteBool(Asc);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Start", TType.I32, 4));
            oprot.WriteI32(Start);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("End", TType.I32, 5));
            oprot.WriteI32(End);
            oprot.WriteFieldEnd();
            // Ends the field list; a reader's loop exits on this marker.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspLeaderboardQueryScore : TBase
    {
        public Error Result { get; set; }
        public List<LeaderboardEntity> Entities { get; set; }

        public RspLeaderboardQueryScore()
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
                        if (field.Type == TType.List)
                        {
                            // Built fresh on each read; with field 2 absent, Entities keeps its
                            // previous value, null for a new instance.
                            Entities = new List<LeaderboardEntity>();
                            TList _list9 = iprot.ReadListBegin();
                            for (int _i10 = 0; _i10 < _list9.Count; ++_i10)
                            {
                                LeaderboardEntity _elem11;
                                _elem11 = new LeaderboardEntity();
                                _elem11.Read(iprot);
                                // Each LeaderboardEntity is read whole before the next begins,
                                // since its fields sit inline in the list.
                                Entities.Add(_elem11);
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
            // Ends the struct after the field loop; the stop marker has already been consumed by
            // ReadFieldBegin.
            iprot.ReadStructEnd();
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("RspLeaderboardQueryScore"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // Only a non-null list is written, and its Count goes into the list header ahead of
            // the elements.
            if (Entities != null)
            {
                oprot.WriteFieldBegin(new TField("Entities", TType.List, 2));
                oprot.WriteListBegin(new TList(TType.Struct, Entities.Count));
                foreach (LeaderboardEntity _iter12 in Entities)
                {
                    _iter12.Write(oprot);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class ReqLeaderboardEntityInfo : TBase
    {
        /// <summary>
        /// Here Asc is field 3 and IncludeProfile field 4, the reverse of the two query requests,
        /// where IncludeProfile is 2 and Asc 3.
        /// </summary>
        public string Name { get; set; }
        public string Key { get; set; }
        public bool Asc { get; set; }
        public bool IncludeProfile { get; set; }

        public ReqLeaderboardEntityInfo()
        {
        }

        /// <summary>
        /// Parameter order Name, Key, Asc, IncludeProfile matches the field IDs and the call in
        /// Leaderboard.RequestLeaderboardEntityInfo.
        /// </summary>
        public ReqLeaderboardEntityInfo(string Name, string Key, bool Asc, bool IncludeProfile) : this()
        {
            this.Name = Name;
            this.Key = Key;
            this.Asc = Asc;
            this.IncludeProfile = IncludeProfile;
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
                        // Name and Key are both strings, so only the ID tells them apart: a key
                        // sent under ID 1 would land in Name.
                        if (field.Type == TType.String)
                            Key = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.Bool)
                            Asc = iprot.ReadBool();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        // A bool sent under ID 4 sets IncludeProfile; under ID 3 it would set Asc
                        // instead.
                        if (field.Type == TType.Bool)
                            IncludeProfile = iprot.ReadBool();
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
            oprot.WriteStructBegin(new TStruct("ReqLeaderboardEntityInfo"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            // Key is written independently of Name, so a request may carry either, both or neither
            // string field.
            if (Key != null)
            {
                oprot.WriteFieldBegin(new TField("Key", TType.String, 2));
                oprot.WriteString(Key);
                oprot.WriteFieldEnd();
            }
            // The two bools are written in ID order after the strings, unconditionally.
            oprot.WriteFieldBegin(new TField("Asc", TType.Bool, 3));
            oprot.WriteBool(Asc);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("IncludeProfile", TType.Bool, 4));
            oprot.WriteBool(IncludeProfile);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class RspLeaderboardEntityInfo : TBase
    {
        public Error Result { get; set; }
        /// <summary>
        /// Single entry in field 2; null when the reply omits it, and Leaderboard then passes null
        /// to the callback.
        /// </summary>
        public LeaderboardEntity Entity { get; set; }

        public RspLeaderboardEntityInfo()
        {
        }

        /// <summary>
        /// Like the other readers, unknown IDs and mismatched types are skipped, so an unexpected
        /// but well-formed field never aborts the read.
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
                            // A new entity is built for each read, so a reused response does not
                            // mix fields from old and new entries.
                            Entity = new LeaderboardEntity();
                            Entity.Read(iprot);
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
            oprot.WriteStructBegin(new TStruct("RspLeaderboardEntityInfo"));
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            // Entity is optional on the wire; when it is null, the body holds only Result and the
            // stop marker.
            if (Entity != null)
            {
                oprot.WriteFieldBegin(new TField("Entity", TType.Struct, 2));
                Entity.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            // Closes the struct opened at the top of Write; the stop marker written just before it
            // ends the field list.
            oprot.WriteStructEnd();
        }
    }
}
