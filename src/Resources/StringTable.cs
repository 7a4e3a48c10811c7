/*
 * Loads a byte buffer once from an embedded manifest resource and returns strings from it by
 * offset. The static constructor fills stringBytes before any GetString call. Each entry is a
 * big-endian length prefix of one, two or four bytes, followed by that many bytes of UTF-16
 * little-endian text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Resources
{
    internal class StringTable
    {
        internal static readonly Byte[] stringBytes;

        static StringTable()
        {
            if (stringBytes == null)
            {
                // The resource name is stored as Base64 and decoded as UTF-8 before the lookup.
                String text = "SW5zcGVjdGlvbiQ=";
                Byte[] bytes = Convert.FromBase64String(text);
                text = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
                stringBytes = StringHeapLoader.Load(0x61, manifestResourceStream);
            }
        }

        internal static String GetString(Int32 index)
        {
            Int32 length;
            // High bit clear means a one-byte prefix with a length from 0 to 127; for example,
            // 0x0A gives 10 bytes, which is five characters.
            if ((stringBytes[index] & 0x80u) == 0u)
            {
                length = stringBytes[index];
                index++;
            }
            else if ((stringBytes[index] & 0x40u) == 0u)
            {
                // Bits 10 mean a two-byte prefix with a 14-bit length; for example, 0x81 0x02
                // gives 0x0102, which is 258 bytes.
                length = ((stringBytes[index] & 0x7F) << 8);
                length |= stringBytes[index + 1];
                index += 2;
            }
            else
            {
                // Bits 11 mean a four-byte prefix with a 30-bit length.
                length = ((stringBytes[index] & 0x3F) << 24);
                length |= stringBytes[index + 1] << 16;
                length |= stringBytes[index + 2] << 8;
                length |= stringBytes[index + 3];
                index += 4;
            }
            // A zero length returns the empty string without reading any payload.
            if (length < 1)
            {
                return String.Empty;
            }
            String @string = Encoding.Unicode.GetString(stringBytes, index, length);
            // Interning makes repeated lookups of the same text return one shared instance.
            return String.Intern(@string);
        }
    }
}
