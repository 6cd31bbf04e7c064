// Stand-in for the game's REST server: blank placeholder PNG images of a given size.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// Builds a minimal PNG of one flat colour. Each row gets a None filter byte followed by RGB
    /// triples, the rows are zlib-compressed into one IDAT chunk, and every chunk carries a
    /// big-endian length and a CRC-32 over its type and data.
    /// </summary>
    public static class Png
    {
        static readonly uint[] crcTable = MakeTable();

        /// <summary>An 8-bit RGB image of one flat colour.</summary>
        public static byte[] Make(int width, int height, byte r, byte g, byte b)
        {
            int stride = width * 3 + 1;
            byte[] raw = new byte[stride * height];
            for (int y = 0; y < height; y++)
            {
                int o = y * stride;   // raw[o] = 0: filter type None
                for (int x = 0; x < width; x++)
                {
                    raw[o + 1 + x * 3] = r;
                    raw[o + 2 + x * 3] = g;
                    raw[o + 3 + x * 3] = b;
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            Put(ihdr, 0, (uint)width);
            Put(ihdr, 4, (uint)height);
            ihdr[8] = 8;   // bit depth
            ihdr[9] = 2;   // colour type RGB; compression, filter and interlace stay 0
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            Put(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint c = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) c = crcTable[(c ^ head[i]) & 0xFF] ^ (c >> 8);
            foreach (byte d in data) c = crcTable[(c ^ d) & 0xFF] ^ (c >> 8);
            byte[] crc = new byte[4];
            Put(crc, 0, c ^ 0xFFFFFFFF);
            s.Write(crc, 0, 4);
        }

        static void Put(byte[] a, int at, uint v)
        {
            a[at] = (byte)(v >> 24); a[at + 1] = (byte)(v >> 16); a[at + 2] = (byte)(v >> 8); a[at + 3] = (byte)v;
        }

        static uint[] MakeTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }
    }
}
