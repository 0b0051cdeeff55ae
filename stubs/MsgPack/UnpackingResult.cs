// Stand-in for MsgPack-CLI (MsgPack.UnpackingResult<T>): a value read from bytes and how many bytes it took.
namespace MsgPack
{
    public struct UnpackingResult<T>
    {
        public UnpackingResult(T value, int readCount)
        {
            Value = value;
            ReadCount = readCount;
        }

        public T Value { get; }

        public int ReadCount { get; }
    }
}
