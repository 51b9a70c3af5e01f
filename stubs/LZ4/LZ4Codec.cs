// Stand-in for the LZ4 codec (LZ4.LZ4Codec), handing on to the K4os.Compression.LZ4 package.
using System;

namespace LZ4
{
    public static class LZ4Codec
    {
        // Returns a raw LZ4 block; its decoding needs the original length.
        public static byte[] Encode(byte[] input, int inputOffset, int inputLength)
        {
            var output = new byte[K4os.Compression.LZ4.LZ4Codec.MaximumOutputSize(inputLength)];
            int length = K4os.Compression.LZ4.LZ4Codec.Encode(input, inputOffset, inputLength, output, 0, output.Length);
            Array.Resize(ref output, length);
            return output;
        }

        // Throws when the block is corrupt or does not decode to exactly outputLength bytes.
        public static byte[] Decode(byte[] input, int inputOffset, int inputLength, int outputLength)
        {
            var output = new byte[outputLength];
            int length = K4os.Compression.LZ4.LZ4Codec.Decode(input, inputOffset, inputLength, output, 0, outputLength);
            if (length != outputLength)
            {
                throw new ArgumentException("LZ4 block does not decode to the expected length");
            }
            return output;
        }
    }
}
