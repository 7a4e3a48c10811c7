using System;
using System.IO;

namespace Resources
{
    /// <summary>
    /// Turns the string resource into the heap that StringTable reads. The resource and its
    /// encoding are the code's hidden strings: neither ships here, so the heap stays empty and a
    /// report that reads it fails.
    /// </summary>
    internal static class StringHeapLoader
    {
        internal static Byte[] Load(Int32 tnKey, Stream toStream)
        {
            return Array.Empty<Byte>();
        }
    }
}
