// Generated from Protocol/Playground.thrift (Thrift 0.9 C# style): keep the two in step.

using System.Collections.Generic;
using Thrift.Protocol;

namespace Playground
{
    /// <summary>
    /// Travels as a 32-bit integer in InfoGroup field 6. A group read without that field gets the
    /// enum default 0, which is OPEN.
    /// </summary>
    public enum GroupMode
    {
        OPEN = 0,
        CLOSED = 1
    }

    public partial class InfoPlayer : TBase
    {
        /// <summary>
        /// Field 1 of InfoPlayer. It stays null when absent, and Write omits it when null.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Field 2, 64-bit. Write sends it on every call, so an unset key goes out as 0.
        /// </summary>
        public long PKey { get; set; }
        /// <summary>
        /// Field 3, 32-bit. Like the other integers, it is written even when it was never set.
        /// </summary>
        public int Rank { get; set; }
        // premium currency
        public int Meta { get; set; }

        public InfoPlayer()
        {
        }

        /// <summary>
        /// Reads fields 1 to 4 by ID, each only when its wire type matches. Unknown IDs are
        /// skipped, so a newer sender with extra fields still decodes. Properties that are not in
        /// the data keep their current values.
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
                        if (field.Type == TType.I64)
                            PKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.I32)
                            Rank = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        // Meta shares the I32 wire type with Rank; only the ID separates the two,
                        // so swapping IDs on either side would silently exchange their values.
                        if (field.Type == TType.I32)
                            Meta = iprot.ReadI32();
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
        /// Name is written only when non-null. PKey, Rank and Meta are written on every call, so a
        /// reader cannot tell an unset integer from a sent 0.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("InfoPlayer"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("PKey", TType.I64, 2));
            oprot.WriteI64(PKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Rank", TType.I32, 3));
            oprot.WriteI32(Rank);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Meta", TType.I32, 4));
            oprot.WriteI32(Meta);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class PayloadPlayer : TBase
    {
        /// <summary>
        /// Field 1, a nested InfoPlayer. Read builds a new instance each time the field is present.
        /// </summary>
        public InfoPlayer Base { get; set; }
        /// <summary>
        /// Field 2, raw bytes. Thrift carries binary data under the String wire type.
        /// </summary>
        public byte[] Props { get; set; }
        public byte[] Profile { get; set; }
        /// <summary>
        /// Field 4. It is null when absent and an empty list when sent with zero elements.
        /// </summary>
        public List<string> Groups { get; set; }
        public List<string> Areas { get; set; }

        public PayloadPlayer()
        {
        }

        /// <summary>
        /// Decodes a nested struct, two byte arrays and two string lists. Each reference-typed
        /// field is replaced only when its ID arrives with the expected wire type, so absent fields
        /// keep whatever the object already held.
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
                        // Base.Read consumes the nested struct up to its own Stop marker and
                        // ReadStructEnd, so the outer ReadFieldEnd that follows lines up with
                        // field 1's end.
                        if (field.Type == TType.Struct)
                        {
                            Base = new InfoPlayer();
                            Base.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        // The check is against TType.String because binary shares that wire type.
                        // ReadBinary then returns the bytes without text decoding.
                        if (field.Type == TType.String)
                            Props = iprot.ReadBinary();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.String)
                            Profile = iprot.ReadBinary();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.List)
                        {
                            // A fresh list replaces any earlier one, so Groups is never merged
                            // with old contents.
                            Groups = new List<string>();
                            TList _list1 = iprot.ReadListBegin();
                            // The element count comes from the list header. A header count of 3
                            // reads exactly three strings, and a count of 0 leaves the new list
                            // empty but non-null.
                            for (int _i2 = 0; _i2 < _list1.Count; ++_i2)
                            {
                                string _elem3;
                                _elem3 = iprot.ReadString();
                                Groups.Add(_elem3);
                            }
                            iprot.ReadListEnd();
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 5:
                        if (field.Type == TType.List)
                        {
                            // Same scheme as Groups under ID 5. An absent field leaves Areas null,
                            // while a sent empty list gives Count 0.
                            Areas = new List<string>();
                            TList _list4 = iprot.ReadListBegin();
                            for (int _i5 = 0; _i5 < _list4.Count; ++_i5)
                            {
                                string _elem6;
                                _elem6 = iprot.ReadString();
                                Areas.Add(_elem6);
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
        /// Every field here is a reference type and is written only when non-null. A PayloadPlayer
        /// with nothing set writes just the envelope and the Stop marker.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("PayloadPlayer"));
            if (Base != null)
            {
                oprot.WriteFieldBegin(new TField("Base", TType.Struct, 1));
                Base.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (Props != null)
            {
                oprot.WriteFieldBegin(new TField("Props", TType.String, 2));
                oprot.WriteBinary(Props);
                oprot.WriteFieldEnd();
            }
            if (Profile != null)
            {
                oprot.WriteFieldBegin(new TField("Profile", TType.String, 3));
                oprot.WriteBinary(Profile);
                oprot.WriteFieldEnd();
            }
            if (Groups != null)
            {
                oprot.WriteFieldBegin(new TField("Groups", TType.List, 4));
                // The header takes its count from Groups.Count before the elements are written.
                // Changing the list during the foreach makes the enumeration throw.
                oprot.WriteListBegin(new TList(TType.String, Groups.Count));
                foreach (string _iter7 in Groups)
                {
                    oprot.WriteString(_iter7);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            if (Areas != null)
            {
                oprot.WriteFieldBegin(new TField("Areas", TType.List, 5));
                // An empty Areas list is still written, with count 0. A reader then gets an empty
                // list rather than null, so null and empty survive a round trip as different
                // values.
                oprot.WriteListBegin(new TList(TType.String, Areas.Count));
                foreach (string _iter8 in Areas)
                {
                    oprot.WriteString(_iter8);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class InfoGame : TBase
    {
        /// <summary>
        /// Field 1, 64-bit. It is 0 when the field is absent, and Write sends it on every call.
        /// </summary>
        public long GKey { get; set; }

        public InfoGame()
        {
        }

        /// <summary>
        /// Reads only GKey. Every other ID is skipped.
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
            oprot.WriteStructBegin(new TStruct("InfoGame"));
            oprot.WriteFieldBegin(new TField("GKey", TType.I64, 1));
            oprot.WriteI64(GKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class InfoGroup : TBase
    {
        public string Name { get; set; }
        /// <summary>
        /// Field 2, a list of 64-bit integers. It stays null when absent.
        /// </summary>
        public List<long> Members { get; set; }
        public int Rank { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Field 6. A value outside OPEN and CLOSED is kept as its number, because Read casts the
        /// integer without checking it.
        /// </summary>
        public GroupMode Mode { get; set; }

        public InfoGroup()
        {
        }

        /// <summary>
        /// Reads six fields by ID. Members gets a new list whenever field 2 arrives as a list, and
        /// Mode is cast from I32 with no range check.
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
                        if (field.Type == TType.List)
                        {
                            Members = new List<long>();
                            TList _list9 = iprot.ReadListBegin();
                            // Reads as many 64-bit values as the list header announces. A header
                            // count of 2 adds two entries to Members.
                            for (int _i10 = 0; _i10 < _list9.Count; ++_i10)
                            {
                                long _elem11;
                                _elem11 = iprot.ReadI64();
                                Members.Add(_elem11);
                            }
                            iprot.ReadListEnd();
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.I32)
                            Rank = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.String)
                            Status = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 5:
                        if (field.Type == TType.String)
                            Type = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 6:
                        // A wire value of 1 becomes CLOSED. Any other number is cast the same way
                        // and stored unchanged.
                        if (field.Type == TType.I32)
                            Mode = (GroupMode)iprot.ReadI32();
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
        /// Name, Members, Status and Type are written only when non-null. Rank and Mode are written
        /// on every call, and Mode goes out as its integer value.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("InfoGroup"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            if (Members != null)
            {
                oprot.WriteFieldBegin(new TField("Members", TType.List, 2));
                // The header declares I64 elements, and the loop writes each entry with WriteI64,
                // which matches how Read takes them back.
                oprot.WriteListBegin(new TList(TType.I64, Members.Count));
                foreach (long _iter12 in Members)
                {
                    oprot.WriteI64(_iter12);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Rank", TType.I32, 3));
            oprot.WriteI32(Rank);
            oprot.WriteFieldEnd();
            if (Status != null)
            {
                oprot.WriteFieldBegin(new TField("Status", TType.String, 4));
                oprot.WriteString(Status);
                oprot.WriteFieldEnd();
            }
            if (Type != null)
            {
                oprot.WriteFieldBegin(new TField("Type", TType.String, 5));
                oprot.WriteString(Type);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Mode", TType.I32, 6));
            oprot.WriteI32((int)Mode);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class PayloadGroup : TBase
    {
        /// <summary>
        /// Field 1, a nested InfoGroup. It is rebuilt as a new instance on every Read that contains
        /// it.
        /// </summary>
        public InfoGroup Base { get; set; }
        /// <summary>
        /// Field 2 here, while PayloadPlayer uses ID 2 for Props. The two payload types number
        /// these byte fields in opposite order.
        /// </summary>
        public byte[] Profile { get; set; }
        /// <summary>
        /// Field 3, raw bytes under the String wire type.
        /// </summary>
        public byte[] Props { get; set; }

        public PayloadGroup()
        {
        }

        /// <summary>
        /// Reads the nested group through InfoGroup.Read, then the two byte fields by ID. An absent
        /// field leaves its property unchanged.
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
                        if (field.Type == TType.Struct)
                        {
                            Base = new InfoGroup();
                            Base.Read(iprot);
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
                    case 3:
                        if (field.Type == TType.String)
                            Props = iprot.ReadBinary();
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
        /// All three fields are optional on the wire. A null Base is left out entirely, and the
        /// nested Write is not called.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("PayloadGroup"));
            if (Base != null)
            {
                oprot.WriteFieldBegin(new TField("Base", TType.Struct, 1));
                Base.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (Profile != null)
            {
                oprot.WriteFieldBegin(new TField("Profile", TType.String, 2));
                oprot.WriteBinary(Profile);
                oprot.WriteFieldEnd();
            }
            if (Props != null)
            {
                oprot.WriteFieldBegin(new TField("Props", TType.String, 3));
                oprot.WriteBinary(Props);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class InfoMailHead : TBase
    {
        /// <summary>
        /// Field 1, 64-bit. Write sends it on every call.
        /// </summary>
        public long MailKey { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Field 3. It stays null when absent and becomes an empty list when sent with zero
        /// entries.
        /// </summary>
        public List<string> Tags { get; set; }

        public InfoMailHead()
        {
        }

        /// <summary>
        /// Reads MailKey, Title and Tags by ID. Tags is rebuilt from the list header count whenever
        /// field 3 arrives as a list.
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
                    case 2:
                        if (field.Type == TType.String)
                            Title = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.List)
                        {
                            Tags = new List<string>();
                            TList _list13 = iprot.ReadListBegin();
                            for (int _i14 = 0; _i14 < _list13.Count; ++_i14)
                            {
                                string _elem15;
                                _elem15 = iprot.ReadString();
                                Tags.Add(_elem15);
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
        /// MailKey is written first and on every call. Title and Tags follow only when non-null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("InfoMailHead"));
            oprot.WriteFieldBegin(new TField("MailKey", TType.I64, 1));
            oprot.WriteI64(MailKey);
            oprot.WriteFieldEnd();
            if (Title != null)
            {
                oprot.WriteFieldBegin(new TField("Title", TType.String, 2));
                oprot.WriteString(Title);
                oprot.WriteFieldEnd();
            }
            if (Tags != null)
            {
                oprot.WriteFieldBegin(new TField("Tags", TType.List, 3));
                oprot.WriteListBegin(new TList(TType.String, Tags.Count));
                foreach (string _iter16 in Tags)
                {
                    oprot.WriteString(_iter16);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class InfoMailbox : TBase
    {
        /// <summary>
        /// Field 1, a list of structs. Each entry is decoded by its own InfoMailHead.Read.
        /// </summary>
        public List<InfoMailHead> Mail { get; set; }

        public InfoMailbox()
        {
        }

        /// <summary>
        /// Reads the mail list. For each element announced by the list header, it makes a new
        /// InfoMailHead and lets it read itself, so entries keep their order on the wire.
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
                        if (field.Type == TType.List)
                        {
                            Mail = new List<InfoMailHead>();
                            TList _list17 = iprot.ReadListBegin();
                            for (int _i18 = 0; _i18 < _list17.Count; ++_i18)
                            {
                                InfoMailHead _elem19;
                                // Each element is a fresh object, so entries never share state. A
                                // list header count of 0 yields an empty, non-null Mail list.
                                _elem19 = new InfoMailHead();
                                _elem19.Read(iprot);
                                Mail.Add(_elem19);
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
            oprot.WriteStructBegin(new TStruct("InfoMailbox"));
            if (Mail != null)
            {
                oprot.WriteFieldBegin(new TField("Mail", TType.List, 1));
                // The header declares Struct elements with Mail.Count. Each entry then writes its
                // own envelope and Stop marker.
                oprot.WriteListBegin(new TList(TType.Struct, Mail.Count));
                foreach (InfoMailHead _iter20 in Mail)
                {
                    _iter20.Write(oprot);
                }
                oprot.WriteListEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class InfoLeaderboard : TBase
    {
        /// <summary>
        /// Field 1. It stays null when absent and is omitted from Write when null.
        /// </summary>
        public string Name { get; set; }

        public InfoLeaderboard()
        {
        }

        /// <summary>
        /// Reads only Name. Any other field is skipped.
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
            oprot.WriteStructBegin(new TStruct("InfoLeaderboard"));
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

    public partial class LeaderboardEntity : TBase
    {
        /// <summary>
        /// Field 1, 64-bit. Like Rank and Score, it is written on every call.
        /// </summary>
        public long IKey { get; set; }
        public int Rank { get; set; }
        public int Score { get; set; }
        public byte[] Profile { get; set; }

        public LeaderboardEntity()
        {
        }

        /// <summary>
        /// Reads IKey, Rank, Score and Profile by ID. Profile takes raw bytes through the String
        /// wire type, and unknown IDs are skipped.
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
                            IKey = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.I32)
                            Rank = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.I32)
                            Score = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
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

        /// <summary>
        /// IKey, Rank and Score go out on every call, so unset values arrive as 0. Profile is
        /// written only when non-null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("LeaderboardEntity"));
            oprot.WriteFieldBegin(new TField("IKey", TType.I64, 1));
            oprot.WriteI64(IKey);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Rank", TType.I32, 2));
            oprot.WriteI32(Rank);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Score", TType.I32, 3));
            oprot.WriteI32(Score);
            oprot.WriteFieldEnd();
            if (Profile != null)
            {
                oprot.WriteFieldBegin(new TField("Profile", TType.String, 4));
                oprot.WriteBinary(Profile);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class PayloadArea : TBase
    {
        /// <summary>
        /// Field 1. It stays null when absent.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Field 2, raw bytes. It stays null when absent.
        /// </summary>
        public byte[] Props { get; set; }

        public PayloadArea()
        {
        }

        /// <summary>
        /// Reads Name and Props by ID. Both travel under the String wire type, one decoded as text
        /// and one kept as bytes, so only the ID decides which read is used.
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
                            Props = iprot.ReadBinary();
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
        /// Writes each field only when non-null. An empty PayloadArea writes just the Stop marker.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("PayloadArea"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            if (Props != null)
            {
                oprot.WriteFieldBegin(new TField("Props", TType.String, 2));
                oprot.WriteBinary(Props);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class AreaEntity : TBase
    {
        /// <summary>
        /// Field 1, 64-bit. It is written on every call.
        /// </summary>
        public long Key { get; set; }
        /// <summary>
        /// Field 2, raw bytes. It stays null when absent.
        /// </summary>
        public byte[] Location { get; set; }
        public byte[] Data { get; set; }

        public AreaEntity()
        {
        }

        /// <summary>
        /// Reads Key as I64 and Location and Data as binary, each by its own ID. Unknown IDs or
        /// mismatched wire types are skipped, and the matching property is left unchanged.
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
                            Key = iprot.ReadI64();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.String)
                            Location = iprot.ReadBinary();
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
        /// Key is written first and on every call. Location and Data follow only when non-null, so
        /// a reader of an entity without them keeps both as null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("AreaEntity"));
            oprot.WriteFieldBegin(new TField("Key", TType.I64, 1));
            oprot.WriteI64(Key);
            oprot.WriteFieldEnd();
            if (Location != null)
            {
                oprot.WriteFieldBegin(new TField("Location", TType.String, 2));
                oprot.WriteBinary(Location);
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
}
