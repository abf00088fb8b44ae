// Stand-in for the host IDE's API (utilities): not the IDE's code.
using System.IO;

namespace _3S.CoDeSys.Utilities
{
    /// <summary>A memory stream over the given bytes.</summary>
    public class ChunkedMemoryStream : MemoryStream
    {
        public ChunkedMemoryStream(byte[] buffer)
            : base(buffer)
        {
        }
    }
}
