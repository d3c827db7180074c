// Stand-in for the server library's protobuf helpers: only the conversion the translators call.
using System.Linq;
using System.Numerics;
using Google.Protobuf;
using Z9.Spcore.Proto;

namespace Z9.Protobuf
{
    public static class SpCoreProtoUtil
    {
        /// <summary>
        /// Big-endian two's-complement bytes.
        /// </summary>
        public static BigIntegerData ToBigIntegerData(BigInteger value)
        {
            return new BigIntegerData { Bytes = ByteString.CopyFrom(value.ToByteArray().Reverse().ToArray()) };
        }
    }
}
