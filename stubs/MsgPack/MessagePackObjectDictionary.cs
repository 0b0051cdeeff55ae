// Stand-in for MsgPack-CLI (MsgPack.MessagePackObjectDictionary): a MessagePack map that keeps its insertion order.
using System.Collections.Generic;

namespace MsgPack
{
    public class MessagePackObjectDictionary : OrderedDictionary<MessagePackObject, MessagePackObject>
    {
        public MessagePackObjectDictionary() { }

        public MessagePackObjectDictionary(int capacity) : base(capacity) { }

        public override string ToString()
        {
            return new MessagePackObject(this).ToString();
        }
    }
}
