using System;
using System.IO;

namespace Resources
{
    /// <summary>
    /// Turns the string resource into the heap that StringTable reads. The resource and its
    /// encoding are the code's hidden strings: neither ships here, so the heap stays empty and a
    /// report that reads it fails.
    /// </summary>
    internal static class ceffbaa7201610e266ea8a7520d0c97b1
    {
        internal static Byte[] caa455e9e336332c17827b121eb66ba11(Int32 tnKey, Stream toStream)
        {
            return Array.Empty<Byte>();
        }
    }
}
