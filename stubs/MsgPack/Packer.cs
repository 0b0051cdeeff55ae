// Stand-in for MsgPack-CLI (MsgPack.Packer): writes MessagePack values to a stream (byte work done by the MessagePack package).
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using MessagePack;

namespace MsgPack
{
    public class Packer : IDisposable
    {
        private readonly Stream m_Stream;

        private Packer(Stream stream)
        {
            m_Stream = stream;
        }

        /// <summary>A packer writing to the stream; the stream stays open when the packer is disposed.</summary>
        public static Packer Create(Stream stream)
        {
            return new Packer(stream);
        }

        /// <summary>Writes one value: strings as str (UTF-8), byte arrays as bin, lists and maps nested.</summary>
        public Packer Pack(MessagePackObject value)
        {
            ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
            MessagePackWriter writer = new MessagePackWriter(buffer);
            Write(ref writer, value);
            writer.Flush();
            m_Stream.Write(buffer.WrittenSpan);
            return this;
        }

        private static void Write(ref MessagePackWriter writer, MessagePackObject value)
        {
            switch (value.ToObject())
            {
                case null: writer.WriteNil(); break;
                case bool b: writer.Write(b); break;
                case long l: writer.Write(l); break;
                case ulong u: writer.Write(u); break;
                case float f: writer.Write(f); break;
                case double d: writer.Write(d); break;
                case string s: writer.Write(s); break;
                case byte[] bytes: writer.Write(bytes); break;
                case IList<MessagePackObject> list:
                    writer.WriteArrayHeader(list.Count);
                    foreach (MessagePackObject item in list)
                    {
                        Write(ref writer, item);
                    }
                    break;
                case MessagePackObjectDictionary dict:
                    writer.WriteMapHeader(dict.Count);
                    foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in dict)
                    {
                        Write(ref writer, pair.Key);
                        Write(ref writer, pair.Value);
                    }
                    break;
            }
        }

        public void Dispose()
        {
        }
    }
}
