// Stand-in for the Unity.IO.Compression library, which no registry serves: the GZip stream that
// the level packs and the save game are written with, handed on to System.IO.Compression.
using System.IO;

namespace Unity.IO.Compression
{
    public enum CompressionMode
    {
        Decompress = System.IO.Compression.CompressionMode.Decompress,
        Compress = System.IO.Compression.CompressionMode.Compress
    }

    public class GZipStream : System.IO.Compression.GZipStream
    {
        public GZipStream(Stream iStream, CompressionMode iMode)
            : base(iStream, (System.IO.Compression.CompressionMode)iMode)
        {
        }
    }
}
