// Generated from Protocol/Protocol.thrift (Thrift 0.9 C# style): keep the two in step.

using Thrift.Protocol;

namespace Playground.Protocol
{
    public partial class MsgAreaUpdate : TBase
    {
        public string Name { get; set; }
        public PayloadArea Area { get; set; }

        public MsgAreaUpdate()
        {
        }

        /// <summary>
        /// Reads fields until the Stop marker, matching each by field id and wire type. A field
        /// with an unknown id, or with a type other than the one expected, is skipped rather than
        /// failing. A field that never arrives keeps its default, which is null for both Name and
        /// Area.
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
                        if (field.Type == TType.Struct)
                        {
                            // A fresh PayloadArea is made each time field 2 is read, so a repeated
                            // field 2 replaces the earlier value instead of merging into it.
                            Area = new PayloadArea();
                            Area.Read(iprot);
                        }
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                // Every ReadFieldBegin is matched by ReadFieldEnd on every path, skipped fields
                // included.
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }

        /// <summary>
        /// Writes each reference field only when it is non-null, so a null Name or Area is left out
        /// and a reader sees it as absent. The struct ends with a Stop field, which is what the
        /// loop in Read waits for.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("MsgAreaUpdate"));
            if (Name != null)
            {
                // The id written here must equal the case number Read checks, 1 for Name;
                // otherwise the value is skipped on reading.
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            if (Area != null)
            {
                oprot.WriteFieldBegin(new TField("Area", TType.Struct, 2));
                Area.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgAreaDispatch : TBase
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public byte[] Data { get; set; }

        public MsgAreaDispatch()
        {
        }

        /// <summary>
        /// Name, Type and Data all arrive under the wire type String; only the field id separates
        /// the text fields from the byte field.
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
                        // Binary data travels with wire type String, so the type check cannot tell
                        // Data from a text field. ReadBinary returns the bytes without any text
                        // decoding.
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
        /// Fields go out in id order 1, 2, 3, but Read does not rely on that order because it
        /// dispatches on the id.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("MsgAreaDispatch"));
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
                // Data is declared as String on the wire to match the check in Read, and
                // WriteBinary writes the bytes unchanged.
                oprot.WriteFieldBegin(new TField("Data", TType.String, 3));
                oprot.WriteBinary(Data);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgAreaEntityEnter : TBase
    {
        public string Name { get; set; }
        public int Layer { get; set; }
        public AreaEntity Entity { get; set; }

        public MsgAreaEntityEnter()
        {
        }

        /// <summary>
        /// Layer is a value type. When field 2 is missing or has the wrong type it stays 0, and a
        /// reader cannot tell that apart from a real layer 0.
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
                        if (field.Type == TType.I32)
                            Layer = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.Struct)
                        {
                            // A new AreaEntity is made per read, so the entity of one message
                            // object is never the same instance as another's.
                            Entity = new AreaEntity();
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

        /// <summary>
        /// Unlike Name and Entity, Layer is written unconditionally because an int has no null
        /// state; a Layer that was never set goes out as 0.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("MsgAreaEntityEnter"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Layer", TType.I32, 2));
            oprot.WriteI32(Layer);
            oprot.WriteFieldEnd();
            if (Entity != null)
            {
                oprot.WriteFieldBegin(new TField("Entity", TType.Struct, 3));
                Entity.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgAreaEntityExit : TBase
    {
        public string Name { get; set; }
        public int Layer { get; set; }
        public AreaEntity Entity { get; set; }

        public MsgAreaEntityExit()
        {
        }

        /// <summary>
        /// Same ids as the enter message: 1 Name, 2 Layer, 3 Entity. Each class checks its ids on
        /// its own, so a change here must also be made in this class's Write.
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
                        if (field.Type == TType.I32)
                            Layer = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.Struct)
                        {
                            Entity = new AreaEntity();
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

        /// <summary>
        /// Name and Entity are optional in the output while Layer always appears. A message with
        /// both references null therefore reads back with only Layer set.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("MsgAreaEntityExit"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Layer", TType.I32, 2));
            oprot.WriteI32(Layer);
            oprot.WriteFieldEnd();
            if (Entity != null)
            {
                oprot.WriteFieldBegin(new TField("Entity", TType.Struct, 3));
                Entity.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgAreaEntityUpdate : TBase
    {
        public string Name { get; set; }
        public int Layer { get; set; }
        public AreaEntity Entity { get; set; }

        public MsgAreaEntityUpdate()
        {
        }

        /// <summary>
        /// Field layout matches the enter and exit messages. Each class has its own Read, so
        /// changing an id means changing every class that uses it.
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
                        if (field.Type == TType.I32)
                            Layer = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        if (field.Type == TType.Struct)
                        {
                            // Entity reads itself as a nested struct, consuming up to its own Stop
                            // field before this loop reads the next field of the outer message.
                            Entity = new AreaEntity();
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

        /// <summary>
        /// Entity is written through its own Write, nested inside field 3, so its own Stop field
        /// closes it rather than this struct's.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("MsgAreaEntityUpdate"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Layer", TType.I32, 2));
            oprot.WriteI32(Layer);
            oprot.WriteFieldEnd();
            if (Entity != null)
            {
                oprot.WriteFieldBegin(new TField("Entity", TType.Struct, 3));
                Entity.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgAreaEntityMove : TBase
    {
        public string Name { get; set; }
        public int Layer { get; set; }
        public byte[] Source { get; set; }
        public AreaEntity Entity { get; set; }

        public MsgAreaEntityMove()
        {
        }

        /// <summary>
        /// Entity is id 4 here rather than 3 as in the other entity messages, because Source takes
        /// id 3. The case numbers below and the ids in Write must keep that shift.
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
                        if (field.Type == TType.I32)
                            Layer = iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        // Source is read as raw bytes under wire type String, the same way Data is
                        // read in the dispatch message.
                        if (field.Type == TType.String)
                            Source = iprot.ReadBinary();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 4:
                        if (field.Type == TType.Struct)
                        {
                            Entity = new AreaEntity();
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
            oprot.WriteStructBegin(new TStruct("MsgAreaEntityMove"));
            if (Name != null)
            {
                oprot.WriteFieldBegin(new TField("Name", TType.String, 1));
                oprot.WriteString(Name);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Layer", TType.I32, 2));
            oprot.WriteI32(Layer);
            oprot.WriteFieldEnd();
            // A null Source is left out, so the reader gets null for it. An empty array, by
            // contrast, is still written as a zero-length field.
            if (Source != null)
            {
                oprot.WriteFieldBegin(new TField("Source", TType.String, 3));
                oprot.WriteBinary(Source);
                oprot.WriteFieldEnd();
            }
            if (Entity != null)
            {
                oprot.WriteFieldBegin(new TField("Entity", TType.Struct, 4));
                Entity.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgAreaDestroy : TBase
    {
        public string Name { get; set; }

        public MsgAreaDestroy()
        {
        }

        /// <summary>
        /// Only Name is expected. Any other field id falls to the default case and is skipped, so
        /// extra fields do not stop the read.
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
        /// With a null Name the struct holds only the Stop field, which Read turns back into a
        /// message whose Name is null.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("MsgAreaDestroy"));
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
}
