using System;
using System.IO;

namespace Elverex.AnyMap.IO
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Flushes before disposing, so buffered data is written out.
        /// </summary>
        public static void Close(this Stream stream)
        {
            stream.Flush();
            stream.Dispose();
        }

        public static void WriteInt(this Stream stream, int value)
        {
            // Uses the platform's native byte order; ReadInt must run on a machine with the same
            // order.
            stream.Write(BitConverter.GetBytes(value), 0, sizeof(int));
        }

        public static int ReadInt(this Stream stream)
        {
            byte[] bytes = new byte[sizeof(int)];
            // Reads until all four bytes are in; a stream that ends first throws.
            stream.ReadExactly(bytes, 0, sizeof(int));
            return BitConverter.ToInt32(bytes, 0);
        }
    }
}
