// Stand-in for MsgPack-CLI (MsgPack.Unpacking): reads one MessagePack value from bytes (byte work done by the MessagePack package).
using System;
using System.Buffers;
using System.Collections.Generic;
using MessagePack;

namespace MsgPack
{
    public static class Unpacking
    {
        /// <summary>Reads the first value in the bytes; ReadCount says how many bytes it took.</summary>
        public static UnpackingResult<MessagePackObject> UnpackObject(byte[] source)
        {
            MessagePackReader reader = new MessagePackReader(new ReadOnlyMemory<byte>(source));
            MessagePackObject value = Read(ref reader);
            return new UnpackingResult<MessagePackObject>(value, (int)reader.Consumed);
        }

        private static MessagePackObject Read(ref MessagePackReader reader)
        {
            switch (reader.NextMessagePackType)
            {
                case MessagePackType.Nil:
                    reader.ReadNil();
                    return MessagePackObject.Nil;
                case MessagePackType.Boolean:
                    return reader.ReadBoolean();
                case MessagePackType.Integer:
                    return reader.NextCode == MessagePackCode.UInt64 ? (MessagePackObject)reader.ReadUInt64() : reader.ReadInt64();
                case MessagePackType.Float:
                    return reader.NextCode == MessagePackCode.Float32 ? (MessagePackObject)reader.ReadSingle() : reader.ReadDouble();
                case MessagePackType.String:
                    return reader.ReadString();
                case MessagePackType.Binary:
                    return reader.ReadBytes().Value.ToArray();
                case MessagePackType.Array:
                {
                    int count = reader.ReadArrayHeader();
                    List<MessagePackObject> list = new List<MessagePackObject>(count);
                    for (int i = 0; i < count; i++)
                    {
                        list.Add(Read(ref reader));
                    }
                    return new MessagePackObject(list);
                }
                case MessagePackType.Map:
                {
                    int count = reader.ReadMapHeader();
                    MessagePackObjectDictionary dict = new MessagePackObjectDictionary(count);
                    for (int i = 0; i < count; i++)
                    {
                        MessagePackObject key = Read(ref reader);
                        dict[key] = Read(ref reader);
                    }
                    return new MessagePackObject(dict);
                }
                // Extension values end in this exception in this stub, unlike MsgPack-CLI, which
                // reads them as a MessagePackExtendedTypeObject.
                default:
                    throw new MessagePackSerializationException("MessagePack type " + reader.NextMessagePackType + " is not supported.");
            }
        }
    }
}
