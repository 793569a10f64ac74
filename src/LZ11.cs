/*
 * LZ11 decompression: the byte 0x11, the decompressed size in 24 bits (little-endian; when they
 * are 0, a 32-bit size follows), then blocks of a flag byte and eight items, read from the flag's
 * high bit down: a 0 bit is one literal byte, a 1 bit a back-reference that copies bytes already
 * written. The high nibble of a back-reference's first byte picks its form:
 *   0: 3 bytes, length 0x11 to 0x110, 12-bit displacement;
 *   1: 4 bytes, length 0x111 to 0x10110, 12-bit displacement;
 *   2 to 15: 2 bytes, length 3 to 16 (the nibble plus one), 12-bit displacement.
 * The displacement counts back from the next byte to write, less one.
 */
using System.IO;

public class LZ11
{
    public void Decompress(Stream input, long inputLength, Stream output)
    {
        byte[] source = new BinaryReader(input).ReadBytes((int)inputLength);
        int read = 0;
        if (source[read++] != 0x11)
            throw new InvalidDataException("not LZ11 data");

        int size = source[read] | source[read + 1] << 8 | source[read + 2] << 16;
        read += 3;
        if (size == 0)
        {
            size = source[read] | source[read + 1] << 8 | source[read + 2] << 16 | source[read + 3] << 24;
            read += 4;
        }

        byte[] data = new byte[size];
        int written = 0;
        while (written < size)
        {
            int flags = source[read++];
            for (int bit = 0x80; bit != 0 && written < size; bit >>= 1)
            {
                if ((flags & bit) == 0)
                {
                    data[written++] = source[read++];
                    continue;
                }

                int b1 = source[read++];
                int b2 = source[read++];
                int length, displacement;
                switch (b1 >> 4)
                {
                    case 0:
                        {
                            int b3 = source[read++];
                            length = ((b1 & 0x0F) << 4 | b2 >> 4) + 0x11;
                            displacement = ((b2 & 0x0F) << 8 | b3) + 1;
                            break;
                        }
                    case 1:
                        {
                            int b3 = source[read++];
                            int b4 = source[read++];
                            length = ((b1 & 0x0F) << 12 | b2 << 4 | b3 >> 4) + 0x111;
                            displacement = ((b3 & 0x0F) << 8 | b4) + 1;
                            break;
                        }
                    default:
                        length = (b1 >> 4) + 1;
                        displacement = ((b1 & 0x0F) << 8 | b2) + 1;
                        break;
                }

                // Byte by byte, so that a copy may overlap what it writes.
                for (int i = 0; i < length && written < size; i++, written++)
                {
                    data[written] = data[written - displacement];
                }
            }
        }
        output.Write(data, 0, size);
    }
}
