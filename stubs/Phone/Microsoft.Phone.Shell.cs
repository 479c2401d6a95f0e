// Stand-in for the phone's Microsoft.Phone.Shell: the status bar, which has nothing to draw here, and the
// Start screen's tiles, which outlive the app as on a phone: kept in the file Phone/tiles.txt in the current
// directory, a tile's NavigationUri a line, read when first asked and written on each change; each change prints one line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Microsoft.Phone.Shell
{
    public static class SystemTray
    {
        public static void SetIsVisible(UIElement element, bool isVisible)
        {
        }

        public static void SetProgressIndicator(UIElement element, ProgressIndicator progressIndicator)
        {
        }
    }

    public sealed class ProgressIndicator
    {
        public bool IsVisible { get; set; }
        public bool IsIndeterminate { get; set; }
    }

    public abstract class ShellTileData
    {
    }

    public sealed class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
        public int? Count { get; set; }
        public string Title { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
    }

    public sealed class ShellTile
    {
        const string Folder = "Phone";
        static readonly string path = Path.Combine(Folder, "tiles.txt");
        static List<ShellTile> tiles;

        ShellTile(Uri navigationUri)
        {
            NavigationUri = navigationUri;
        }

        public static IEnumerable<ShellTile> ActiveTiles => Tiles.ToList();

        static List<ShellTile> Tiles => tiles ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(line => new ShellTile(new Uri(line, UriKind.Relative))).ToList()
            : new List<ShellTile>();

        public Uri NavigationUri { get; }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            Tiles.Add(new ShellTile(navigationUri));
            Save();
            Print("pinned", navigationUri, initialData);
        }

        public void Update(ShellTileData data)
        {
            Print("updated", NavigationUri, data);
        }

        public void Delete()
        {
            Tiles.Remove(this);
            Save();
            Print("removed", NavigationUri, null);
        }

        static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(path, tiles.Select(tile => tile.NavigationUri.OriginalString));
        }

        static void Print(string what, Uri navigationUri, ShellTileData data)
        {
            Console.WriteLine($"tile {what}: {navigationUri} {(data as StandardTileData)?.BackgroundImage}".TrimEnd());
        }
    }
}
