// The phone's part: starts TuYa at the manifest's DefaultTask (or at the URI given as the first argument),
// then hands it the user's actions read from standard input, one a line (README.md lists them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using tuya;

namespace example
{
    static class Program
    {
        /// <summary>
        /// The running app; Launch replaces it, so each command acts on the frame of the app
        /// launched most recently.
        /// </summary>
        static App app;
        /// <summary>
        /// Set by an app's Exit event; the input loop checks it before reading each line and stops
        /// once it is true.
        /// </summary>
        static bool quit;

        static void Main(string[] args)
        {
            string defaultTask;
            using (var manifest = typeof(App).Assembly.GetManifestResourceStream("Properties/WMAppManifest.xml"))
            {
                // The first DefaultTask's NavigationPage gets a leading slash so it can be
                // navigated as a relative URI; e.g. MainPage.xaml becomes /MainPage.xaml.
                defaultTask = "/" + XElement.Load(manifest).Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            }
            Launch(args.Length > 0 ? args[0] : defaultTask);
            string line;
            // Reading stops at the end of input, or before the next line once an Exit has been
            // raised.
            while (!quit && (line = Console.ReadLine()) != null)
            {
                // Empty entries are dropped, so words may be separated by several spaces, and a
                // blank line gives no words and is skipped.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                // The page is looked up again for each command, because a launch replaces the app
                // and with it the frame's content.
                var page = (PhoneApplicationPage)app.RootFrame.Content;
                // The first visible ink presenter, in Visible's depth-first order, receives down,
                // move and up; when none is visible those commands do nothing.
                UIElement note = Visible(page).OfType<InkPresenter>().FirstOrDefault();
                switch (words[0])
                {
                    // A case whose when clause fails, such as tap with no name or down with a
                    // missing or non-numeric coordinate, falls to default and prints the usage
                    // line.
                    case "tap" when words.Length > 1:
                        // Only elements on screen can be tapped: a named element that is hidden,
                        // or that sits under a hidden parent, is reported as not on the screen.
                        var element = Visible(page).OfType<FrameworkElement>().FirstOrDefault(e => e.Name == words[1]);
                        if (element == null)
                        {
                            Console.WriteLine(words[1] + " is not on the screen");
                            break;
                        }
                        // A tap is a press followed by a release, both at the point (0, 0).
                        element.RaiseMouseLeftButtonDown(new Point());
                        element.RaiseMouseLeftButtonUp(new Point());
                        break;
                    // The coordinates reach the note unchanged, and the stylus device hands them
                    // back as they are, so they are read as relative to the note.
                    case "down" when At(words, out Point at):
                        note?.RaiseMouseLeftButtonDown(at);
                        break;
                    case "move" when At(words, out Point at):
                        note?.RaiseMouseMove(at);
                        break;
                    case "up" when At(words, out Point at):
                        note?.RaiseMouseLeftButtonUp(at);
                        break;
                    case "back":
                        page.RaiseBackKeyPress();
                        break;
                    case "launch" when words.Length > 1:
                        // The URI is the rest of the line after the command word, trimmed, so it
                        // may hold spaces; e.g. "launch /MainPage.xaml?id=3" navigates to
                        // /MainPage.xaml?id=3.
                        Launch(line.Substring(line.IndexOf("launch") + "launch".Length).Trim());
                        break;
                    case "screen":
                        Screen(page);
                        break;
                    default:
                        Console.WriteLine("commands: tap NAME, down X Y, move X Y, up X Y, back, launch URI, screen");
                        break;
                }
            }
        }

        /// <summary>
        /// Each launch creates a new App in place of the old one and clears quit, so the loop runs
        /// until an Exit is raised.
        /// </summary>
        static void Launch(string uri)
        {
            quit = false;
            app = new App();
            app.Exit += (sender, e) => quit = true;
            // The URI must be relative, such as /MainPage.xaml; an absolute one makes the Uri
            // constructor throw.
            app.RootFrame.Navigate(new Uri(uri, UriKind.Relative));
        }

        // the point X Y that the words give, if they give one
        static bool At(string[] words, out Point at)
        {
            double x = 0, y = 0;
            // Both the second and third words must parse as doubles in the current culture, and
            // any further words are ignored; e.g. "down 10 20.5" gives (10, 20.5), while "down 10"
            // gives false.
            bool given = words.Length > 2 && double.TryParse(words[1], out x) && double.TryParse(words[2], out y);
            // at is set even on failure, as an out parameter must be; the callers' when clauses
            // use it only when given is true.
            at = new Point(x, y);
            return given;
        }

        // the elements the user can see: each visible one whose parents are all visible
        static IEnumerable<UIElement> Visible(UIElement element)
        {
            // A hidden element ends the walk for its whole subtree, so a visible child under a
            // collapsed parent is never yielded.
            if (element.Visibility != Visibility.Visible)
            {
                yield break;
            }
            yield return element;
            // The walk is depth-first with each parent before its children; e.g. a grid holding a
            // note and then an image yields the grid, the note, the note's children, and then the
            // image.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                foreach (UIElement child in Visible(VisualTreeHelper.GetChild(element, i)))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Prints one line per visible element worth reporting, in Visible's order: pictures with
        /// their source, ink presenters with their strokes, and any other element whose Name is not
        /// null.
        /// </summary>
        static void Screen(UIElement page)
        {
            foreach (UIElement element in Visible(page))
            {
                string name = (element as FrameworkElement)?.Name;
                if (element is Image image)
                {
                    // An image whose Name is null is listed as (picture).
                    Console.WriteLine($"{name ?? "(picture)"}: {Describe(image.Source)}");
                }
                else if (element is InkPresenter ink)
                {
                    // Prints the name, which may be empty, then the stroke count, e.g. "note: 2
                    // strokes".
                    Console.WriteLine($"{name}: {ink.Strokes.Count} strokes");
                    foreach (Stroke stroke in ink.Strokes)
                    {
                        // e.g. an opaque red stroke 4 wide through (1,2) and (3,4) prints "stroke
                        // #FFFF0000 width 4, 2 points: 1,2 3,4".
                        Console.WriteLine($"  stroke {stroke.DrawingAttributes.Color} width {stroke.DrawingAttributes.Width}, {stroke.StylusPoints.Count} points:"
                            + string.Concat(stroke.StylusPoints.Select(p => $" {p.X},{p.Y}")));
                    }
                }
                else if (name != null)
                {
                    Console.WriteLine(name);
                }
            }
        }

        /// <summary>
        /// The URI case is tried first; any other BitmapSource is given by its type name and pixel
        /// size, such as "480x800", and a null source or another kind of source gives none.
        /// </summary>
        static string Describe(ImageSource source)
        {
            switch (source)
            {
                case BitmapImage bitmap when bitmap.UriSource != null:
                    return bitmap.UriSource.OriginalString;
                case BitmapSource bitmap:
                    return $"{bitmap.GetType().Name} {bitmap.PixelWidth}x{bitmap.PixelHeight}";
                default:
                    return "none";
            }
        }
    }
}
