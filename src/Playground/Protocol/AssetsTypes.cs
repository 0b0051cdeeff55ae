// Generated from Protocol/Protocol.thrift (Thrift 0.9 C# style): keep the two in step.

using System.Collections.Generic;
using Thrift.Protocol;

namespace Playground.Protocol
{
    public partial class ReqAssetsPackage : TBase
    {
        public string Package { get; set; }

        public ReqAssetsPackage()
        {
        }

        /// <summary>
        /// The parameter has the same name as the property, hence this.Package. The call to this()
        /// runs the empty constructor first.
        /// </summary>
        public ReqAssetsPackage(string Package) : this()
        {
            this.Package = Package;
        }

        /// <summary>
        /// Only Package is read, and any other id is skipped. If field 1 never arrives, Package
        /// stays null.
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
                            Package = iprot.ReadString();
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
        /// A null Package is left out, so the request carries an empty struct holding only the Stop
        /// field.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ReqAssetsPackage"));
            if (Package != null)
            {
                oprot.WriteFieldBegin(new TField("Package", TType.String, 1));
                oprot.WriteString(Package);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    // Assets: asset name -> raw bytes
    public partial class RspAssetsPackage : TBase
    {
        public Error Result { get; set; }
        public string Package { get; set; }
        public Dictionary<string, byte[]> Assets { get; set; }

        public RspAssetsPackage()
        {
        }

        /// <summary>
        /// Result, Package and Assets each keep their default when their field is missing or
        /// arrives with the wrong wire type.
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
                        // The I32 on the wire is cast straight to Error, with no check that the
                        // number is a defined Error value. When field 1 is absent, Result keeps
                        // the enum's default.
                        if (field.Type == TType.I32)
                            Result = (Error)iprot.ReadI32();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 2:
                        if (field.Type == TType.String)
                            Package = iprot.ReadString();
                        else
                            TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    case 3:
                        // Assets is created only when field 3 arrives as a map; otherwise it stays
                        // null, and the response handler passes that null to the callback as is.
                        if (field.Type == TType.Map)
                        {
                            Assets = new Dictionary<string, byte[]>();
                            // The map header gives the entry count. Each entry is then read as a
                            // string key followed by a binary value, the same order Write uses.
                            TMap _map1 = iprot.ReadMapBegin();
                            for (int _i2 = 0; _i2 < _map1.Count; ++_i2)
                            {
                                string _key3;
                                byte[] _val4;
                                _key3 = iprot.ReadString();
                                _val4 = iprot.ReadBinary();
                                // Indexer assignment keeps the last value for a repeated key
                                // instead of throwing. A map with one name repeated twice out of
                                // three entries therefore yields two entries.
                                Assets[_key3] = _val4;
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

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("RspAssetsPackage"));
            // Result is always written because it is a value type. An unset Result goes out as the
            // enum's default.
            oprot.WriteFieldBegin(new TField("Result", TType.I32, 1));
            oprot.WriteI32((int)Result);
            oprot.WriteFieldEnd();
            if (Package != null)
            {
                oprot.WriteFieldBegin(new TField("Package", TType.String, 2));
                oprot.WriteString(Package);
                oprot.WriteFieldEnd();
            }
            if (Assets != null)
            {
                oprot.WriteFieldBegin(new TField("Assets", TType.Map, 3));
                // Values are declared as String in the map header because binary data uses that
                // wire type. Count equals the number of pairs written below because both come from
                // the same dictionary.
                oprot.WriteMapBegin(new TMap(TType.String, TType.String, Assets.Count));
                // Entries go out in the dictionary's enumeration order, which Read does not depend
                // on.
                foreach (string _iter5 in Assets.Keys)
                {
                    oprot.WriteString(_iter5);
                    oprot.WriteBinary(Assets[_iter5]);
                }
                oprot.WriteMapEnd();
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }

    public partial class MsgAssetsPackageUpdate : TBase
    {
        public string Package { get; set; }

        public MsgAssetsPackageUpdate()
        {
        }

        /// <summary>
        /// Package stays null if field 1 is missing or is not a string.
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
                            Package = iprot.ReadString();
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
            oprot.WriteStructBegin(new TStruct("MsgAssetsPackageUpdate"));
            if (Package != null)
            {
                oprot.WriteFieldBegin(new TField("Package", TType.String, 1));
                oprot.WriteString(Package);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }
}
