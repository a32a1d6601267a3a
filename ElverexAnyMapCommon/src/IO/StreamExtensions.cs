using System;
using System.IO;


namespace Elverex.AnyMap.Common.IO
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Flushes before disposing, so that buffered data is written out.
        /// </summary>
        public static void Close(this Stream stream)
        {
            stream.Flush();
            stream.Dispose();
        }


        /// <summary>
        /// Uses the machine's byte order, so files are portable only between machines with the same
        /// endianness.
        /// </summary>
        public static void WriteInt(this Stream stream, int value)
        {
            stream.Write(BitConverter.GetBytes(value), 0, 4);
        }


        /// <summary>
        /// Reads until all four bytes are in; a stream that ends first throws.
        /// </summary>
        public static int ReadInt(this Stream stream)
        {
            var buffer = new byte[4];

            stream.ReadExactly(buffer, 0, 4);

            return BitConverter.ToInt32(buffer, 0);
        }
    }
}
