// Stand-in for a zlib output stream (zlib): what is written is a zlib stream, inflated into the output at once.
using System.IO;
using System.IO.Compression;

namespace zlib
{
    // tmxMapReader reaches it by reflection: the constructor, Write(byte[], int, int) and Close().
    public class ZOutputStream
    {
        readonly Stream output;

        public ZOutputStream(Stream output)
        {
            this.output = output;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            using (var z = new ZLibStream(new MemoryStream(buffer, offset, count), CompressionMode.Decompress))
            {
                z.CopyTo(output);
            }
        }

        public void Close()
        {
            output.Close();
        }
    }
}
