// Stand-in for Silverlight's System.Windows.Resources: a resource found by Application.GetResourceStream.
using System.IO;

namespace System.Windows.Resources
{
    public sealed class StreamResourceInfo
    {
        internal StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }
    }
}
