// Stand-in for the phone's media library: the folder MediaLibrary/ under the current directory.
// A picture is saved there under its name's last part with ".jpg"; a token is a file name there.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class MediaLibrary : IDisposable
    {
        const string Folder = "MediaLibrary";

        public Picture SavePicture(string name, Stream source)
        {
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, Path.GetFileName(name) + ".jpg");
            using (FileStream file = File.Create(path))
            {
                source.CopyTo(file);
            }
            Console.WriteLine($"picture saved: {path}");
            return new Picture(path);
        }

        public Picture GetPictureFromToken(string token)
        {
            return new Picture(Path.Combine(Folder, token));
        }

        public void Dispose()
        {
        }
    }

    public sealed class Picture
    {
        readonly string path;

        internal Picture(string path)
        {
            this.path = path;
        }

        public Stream GetImage()
        {
            return File.OpenRead(path);
        }
    }
}
