// Stand-in for Unity (UnityEngine): Texture2D; LoadImage reads a PNG's or JPEG's size from its bytes.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        // Takes the image's size from its header. Returns false, leaving the texture as it was,
        // when the bytes are not a PNG or JPEG image.
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!ReadPngSize(data, out w, out h) && !ReadJpegSize(data, out w, out h))
            {
                return false;
            }
            m_width = w;
            m_height = h;
            return true;
        }

        private static bool ReadPngSize(byte[] data, out int w, out int h)
        {
            w = 0;
            h = 0;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }
            // The first chunk is IHDR: width and height as big-endian 32-bit numbers.
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
            {
                return false;
            }
            w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return w > 0 && h > 0;
        }

        private static bool ReadJpegSize(byte[] data, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int pos = 2;
            while (pos + 9 < data.Length)
            {
                if (data[pos] != 0xFF)
                {
                    return false;
                }
                byte marker = data[pos + 1];
                int length = (data[pos + 2] << 8) | data[pos + 3];
                // Start-of-frame markers carry the size: C0 to CF except C4, C8 and CC.
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (data[pos + 5] << 8) | data[pos + 6];
                    w = (data[pos + 7] << 8) | data[pos + 8];
                    return w > 0 && h > 0;
                }
                pos += 2 + length;
            }
            return false;
        }
    }
}
