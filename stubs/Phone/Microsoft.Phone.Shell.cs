// Stand-in for the phone's Microsoft.Phone.Shell: the status bar, which has nothing to draw here, and the
// Start screen's tiles, kept in memory; each change prints one line.
using System;
using System.Collections.Generic;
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
        static readonly List<ShellTile> tiles = new List<ShellTile>();

        ShellTile(Uri navigationUri)
        {
            NavigationUri = navigationUri;
        }

        public static IEnumerable<ShellTile> ActiveTiles => tiles.ToList();

        public Uri NavigationUri { get; }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            tiles.Add(new ShellTile(navigationUri));
            Print("pinned", navigationUri, initialData);
        }

        public void Update(ShellTileData data)
        {
            Print("updated", NavigationUri, data);
        }

        public void Delete()
        {
            tiles.Remove(this);
            Print("removed", NavigationUri, null);
        }

        static void Print(string what, Uri navigationUri, ShellTileData data)
        {
            Console.WriteLine($"tile {what}: {navigationUri} {(data as StandardTileData)?.BackgroundImage}".TrimEnd());
        }
    }
}
