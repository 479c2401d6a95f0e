/*
 * Base for every test class: the constructor resets the store, tiles, reminders, the MediaLibrary
 * folder and console input and output, all shared by the whole process, which is why the assembly
 * attribute runs tests one at a time. Start builds an App and navigates its frame, so calling it
 * again reloads the page from what the store holds. Tap and Draw raise mouse events on elements
 * found by name, and the other helpers write notes and photos or read back strokes, files and
 * pictures.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using SkiaSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tuya.Tests
{
    // Each test starts from an empty store, no tiles and no reminders, and starts TuYa as the example does:
    // App, then its frame navigates to the page; touches go to the elements the page names.
    public abstract class TuYaTest
    {
        protected IsolatedStorageFile store;
        protected App app;
        protected MainPage page;
        /// <summary>
        /// Set by the App's Exit event; Start resets it.
        /// </summary>
        protected bool quit;

        protected TuYaTest()
        {
            // Removing the store drops every file left by earlier tests; a fresh handle is then
            // taken for the tests to use.
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
            store = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (ShellTile tile in ShellTile.ActiveTiles)
            {
                tile.Delete();
            }
            foreach (ScheduledAction action in ScheduledActionService.GetActions<ScheduledAction>())
            {
                ScheduledActionService.Remove(action.Name);
            }
            if (Directory.Exists("MediaLibrary"))
            {
                Directory.Delete("MediaLibrary", true);
            }
            // Empty input means the photo chooser gets no answer unless a test sets one.
            Console.SetIn(new StringReader(""));
            Console.SetOut(output);
        }

        // what the phone printed: tiles, reminders, pictures saved
        protected readonly StringWriter output = new StringWriter();

        /// <summary>
        /// Each call makes a new App, so the page sees only what was saved to the store.
        /// </summary>
        protected void Start(string uri = "/MainPage.xaml")
        {
            quit = false;
            app = new App();
            app.Exit += (sender, e) => quit = true;
            app.RootFrame.Navigate(new Uri(uri, UriKind.Relative));
            // Navigating puts the page into the frame's Content.
            page = (MainPage)app.RootFrame.Content;
        }

        protected T Element<T>(string name) where T : UIElement
        {
            // A name on an element of another type fails at the cast.
            return (T)page.FindName(name);
        }

        /// <summary>
        /// Looked up each time, so after a new Start it gives the new page's strokes.
        /// </summary>
        protected StrokeCollection Strokes => Element<InkPresenter>("inkSurface").Strokes;

        // taps each named element, which must be on the screen
        protected void Tap(params string[] names)
        {
            foreach (string name in names)
            {
                Image button = Element<Image>(name);
                // Fails the test on a hidden button, just as a hidden button cannot be touched.
                Assert.True(button.Visibility == Visibility.Visible, name + " is not on the screen");
                button.RaiseMouseLeftButtonDown(new Point());
                button.RaiseMouseLeftButtonUp(new Point());
            }
        }

        /// <summary>
        /// Takes x and y pairs; at least one pair is needed, and a single pair gives a down and an
        /// up with no move.
        /// </summary>
        protected void Draw(params double[] xy)
        {
            InkPresenter note = Element<InkPresenter>("inkSurface");
            note.RaiseMouseLeftButtonDown(new Point(xy[0], xy[1]));
            for (int i = 2; i < xy.Length; i += 2)
            {
                note.RaiseMouseMove(new Point(xy[i], xy[i + 1]));
            }
            // The up repeats the last point, which was already the last move.
            note.RaiseMouseLeftButtonUp(new Point(xy[xy.Length - 2], xy[xy.Length - 1]));
        }

        protected string Background()
        {
            return ((BitmapImage)Element<Image>("imgBackground").Source).UriSource.OriginalString;
        }

        protected static string Points(Stroke stroke)
        {
            // X and Y print with the current culture, so tests call this only outside the decimal
            // comma block.
            return string.Join(" ", stroke.StylusPoints.Select(point => point.X + "," + point.Y));
        }

        // a note saved earlier, "data/TuYa 2020-01-<day> 10-00-00 0<colour>.ink", holding one stroke at (day, day)
        protected string MakeNote(int day, int colour)
        {
            // day:00 pads day 7 to "07"; the colour follows a 0, so indexes 0 to 9 give the
            // two-digit ending.
            string name = $"data/TuYa 2020-01-{day:00} 10-00-00 0{colour}.ink";
            // The data folder must exist before a file is created in it.
            store.CreateDirectory("data");
            Write(name, $"<StrokeCollection><Stroke.1.3.8><Stroke.DrawingAttributes><DrawingAttributes Color=\"#FF0000FF\" OutlineColor=\"#FF0000FF\" Width=\"8\" Height=\"8\" /></Stroke.DrawingAttributes>"
                + $"<Stroke.StylusPoints><StylusPoint X=\"{day}\" Y=\"{day}\" /></Stroke.StylusPoints></Stroke.1.3.8><Pictures.1.3.8 /></StrokeCollection>");
            return name;
        }

        protected void Write(string path, string text)
        {
            using (var writer = new StreamWriter(store.CreateFile(path)))
            {
                writer.Write(text);
            }
        }

        protected string[] Notes()
        {
            // GetFileNames gives bare names; sorting them orders notes by date, and "data/" is put
            // back for opening.
            return store.GetFileNames("data/*.ink").OrderBy(name => name).Select(name => "data/" + name).ToArray();
        }

        // a photo of that size, for the photo chooser or the media library
        protected static string Photo(int width, int height)
        {
            // Each size has its own temp file, written anew on every call.
            string path = Path.Combine(Path.GetTempPath(), $"tuya-photo-{width}x{height}.png");
            using (var bitmap = new SKBitmap(width, height))
            using (SKData png = bitmap.Encode(SKEncodedImageFormat.Png, 100))
            {
                File.WriteAllBytes(path, png.ToArray());
            }
            return path;
        }

        protected SKBitmap Picture(string path)
        {
            using (Stream stream = store.OpenFile(path, FileMode.Open))
            {
                // Decoding finishes before the stream is disposed.
                return SKBitmap.Decode(stream);
            }
        }
    }
}
