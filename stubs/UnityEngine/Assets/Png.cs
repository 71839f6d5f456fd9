// Headless UnityEngine stand-in: not a Unity type; PNG encoding and decoding (8-bit, not interlaced) over zlib.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class Png
    {
        private static readonly byte[] SIGNATURE = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] s_CrcTable;

        internal static byte[] Encode(Color32[] pixels, int width, int height)
        {
            var raw = new byte[(width * 4 + 1) * height];
            for (int row = 0; row < height; row++)
            {
                int offset = row * (width * 4 + 1);
                int source = (height - 1 - row) * width;
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[source + x];
                    raw[offset + 1 + x * 4] = c.r;
                    raw[offset + 2 + x * 4] = c.g;
                    raw[offset + 3 + x * 4] = c.b;
                    raw[offset + 4 + x * 4] = c.a;
                }
            }
            byte[] compressed;
            using (var memory = new MemoryStream())
            {
                using (var zlib = new ZLibStream(memory, CompressionLevel.Optimal, true))
                {
                    zlib.Write(raw, 0, raw.Length);
                }
                compressed = memory.ToArray();
            }
            using (var output = new MemoryStream())
            {
                output.Write(SIGNATURE, 0, SIGNATURE.Length);
                var header = new byte[13];
                WriteUInt(header, 0, (uint)width);
                WriteUInt(header, 4, (uint)height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(output, "IHDR", header);
                WriteChunk(output, "IDAT", compressed);
                WriteChunk(output, "IEND", new byte[0]);
                return output.ToArray();
            }
        }

        internal static bool TryDecode(byte[] data, out Color32[] pixels, out int width, out int height)
        {
            pixels = null;
            width = height = 0;
            try
            {
                return Decode(data, out pixels, out width, out height);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool Decode(byte[] data, out Color32[] pixels, out int width, out int height)
        {
            pixels = null;
            width = height = 0;
            for (int i = 0; i < SIGNATURE.Length; i++)
            {
                if (data.Length < 8 || data[i] != SIGNATURE[i])
                {
                    return false;
                }
            }
            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, transparency = null;
            var idat = new MemoryStream();
            int position = 8;
            while (position + 8 <= data.Length)
            {
                int length = (int)ReadUInt(data, position);
                string type = Encoding.ASCII.GetString(data, position + 4, 4);
                int start = position + 8;
                if (type == "IHDR")
                {
                    width = (int)ReadUInt(data, start);
                    height = (int)ReadUInt(data, start + 4);
                    bitDepth = data[start + 8];
                    colorType = data[start + 9];
                    interlace = data[start + 12];
                }
                else if (type == "PLTE")
                {
                    palette = new byte[length];
                    Array.Copy(data, start, palette, 0, length);
                }
                else if (type == "tRNS")
                {
                    transparency = new byte[length];
                    Array.Copy(data, start, transparency, 0, length);
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, start, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                position = start + length + 4;
            }
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (width <= 0 || height <= 0 || bitDepth != 8 || channels == 0 || interlace != 0 || (colorType == 3 && palette == null))
            {
                return false;
            }
            int stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            idat.Position = 0;
            using (var zlib = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0, n;
                while (read < raw.Length && (n = zlib.Read(raw, read, raw.Length - read)) > 0)
                {
                    read += n;
                }
                if (read < raw.Length)
                {
                    return false;
                }
            }
            var current = new byte[stride];
            var previous = new byte[stride];
            pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, current, 0, stride);
                Unfilter(filter, current, previous, channels);
                int target = (height - 1 - row) * width;
                for (int x = 0; x < width; x++)
                {
                    pixels[target + x] = ToColor(current, x * channels, colorType, palette, transparency);
                }
                var swap = previous;
                previous = current;
                current = swap;
            }
            return true;
        }

        private static Color32 ToColor(byte[] row, int i, int colorType, byte[] palette, byte[] transparency)
        {
            switch (colorType)
            {
                case 0:
                    return new Color32(row[i], row[i], row[i], 255);
                case 2:
                    return new Color32(row[i], row[i + 1], row[i + 2], 255);
                case 3:
                    int entry = row[i];
                    byte alpha = transparency != null && entry < transparency.Length ? transparency[entry] : (byte)255;
                    return 3 * entry + 2 < palette.Length ? new Color32(palette[3 * entry], palette[3 * entry + 1], palette[3 * entry + 2], alpha) : new Color32(0, 0, 0, alpha);
                case 4:
                    return new Color32(row[i], row[i], row[i], row[i + 1]);
                default:
                    return new Color32(row[i], row[i + 1], row[i + 2], row[i + 3]);
            }
        }

        private static void Unfilter(int filter, byte[] current, byte[] previous, int bpp)
        {
            for (int i = 0; i < current.Length; i++)
            {
                int left = i >= bpp ? current[i - bpp] : 0;
                int up = previous[i];
                int upLeft = i >= bpp ? previous[i - bpp] : 0;
                int add;
                switch (filter)
                {
                    case 1: add = left; break;
                    case 2: add = up; break;
                    case 3: add = (left + up) / 2; break;
                    case 4: add = Paeth(left, up, upLeft); break;
                    default: add = 0; break;
                }
                current[i] = (byte)(current[i] + add);
            }
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static uint ReadUInt(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        private static void WriteUInt(byte[] data, int offset, uint value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream output, string type, byte[] content)
        {
            var header = new byte[8];
            WriteUInt(header, 0, (uint)content.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, header, 4);
            output.Write(header, 0, 8);
            output.Write(content, 0, content.Length);
            uint crc = Crc(header, 4, 4, 0xFFFFFFFFu);
            crc = Crc(content, 0, content.Length, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteUInt(tail, 0, crc);
            output.Write(tail, 0, 4);
        }

        private static uint Crc(byte[] data, int offset, int length, uint crc)
        {
            if (s_CrcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            for (int i = offset; i < offset + length; i++)
            {
                crc = s_CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
