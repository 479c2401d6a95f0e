/*
 * Checks the phone features behind the others menu: pinning a tile, adding a picture under the
 * ink, saving the screen to the media library and setting a reminder, then launching the page from
 * a reminder, a tile or the photos hub. The photo chooser reads its answer from console input, so
 * each test sets that input to a photo path before tapping the picture button, and an empty line
 * cancels it. ShownPicture finds the picture as the unnamed image placed just before the ink
 * surface in the grid.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using SkiaSharp;
using Xunit;

namespace tuya.Tests
{
    public class PhoneTests : TuYaTest
    {
        // the unnamed picture the note shows right under the ink
        BitmapSource ShownPicture()
        {
            Grid grid = Element<Grid>("grid");
            // Buttons and the background are named images, so the picture is told apart by having
            // no name.
            var picture = (Image)grid.Children[grid.Children.IndexOf(Element<InkPresenter>("inkSurface")) - 1];
            Assert.Null(picture.Name);
            return (BitmapSource)picture.Source;
        }

        [Fact]
        public void PinMakesATileThatSavingRefreshesAndPinningAgainRemoves()
        {
            string note = MakeNote(1, 0);
            Start();
            Tap("btnOthersMenu", "btnPin");
            // The tile's link names the note through the filename parameter.
            Assert.Equal("/MainPage.xaml?filename=" + note, ShellTile.ActiveTiles.Single().NavigationUri.OriginalString);
            using (SKBitmap tile = Picture("Shared/ShellContent/TuYa 2020-01-01 10-00-00 00.ink.jpg"))
            {
                // The tile image is 173 by 173, stored under Shared/ShellContent and named after
                // the note.
                Assert.Equal((173, 173), (tile.Width, tile.Height));
            }

            Draw(100, 100, 200, 100);
            Tap("btnOthersMenu");
            // Opening the others menu after a drawing saves the note, and the pinned tile is
            // refreshed with it.
            Assert.Contains("tile updated: /MainPage.xaml?filename=" + note, output.ToString());
            Tap("btnPin");
            // Tapping pin on a pinned note removes the tile.
            Assert.Empty(ShellTile.ActiveTiles);
        }

        [Fact]
        public void PictureIsStoredShownUnderTheInkAndKeptInTheNote()
        {
            string note = MakeNote(1, 0);
            Start();
            Console.SetIn(new StringReader(Photo(200, 100)));
            Tap("btnOthersMenu", "btnPictureMenu");

            using (SKBitmap stored = Picture(note + ".00.png"))
            {
                // A 200 by 100 photo is stored 430 wide, keeping its 2:1 shape, so 215 high.
                Assert.Equal((430, 215), (stored.Width, stored.Height));
            }
            XElement image;
            using (Stream stream = store.OpenFile(note, FileMode.Open))
            {
                // The note file keeps the picture's size in its Pictures element.
                image = XElement.Load(stream).Element("Pictures.1.3.8").Element("Image");
            }
            Assert.Equal("430 215", image.Attribute("Width").Value + " " + image.Attribute("Height").Value);
            Assert.Equal(430, ShownPicture().PixelWidth);

            Start();
            Assert.Equal((430, 215), (ShownPicture().PixelWidth, ShownPicture().PixelHeight));
            // The reloaded note shows the picture and still holds MakeNote's stroke.
            Assert.Single(Strokes);
        }

        [Fact]
        public void ASecondPictureReplacesTheFirstAndCancellingChangesNothing()
        {
            string note = MakeNote(1, 0);
            Start();
            // Three answers in order: a 200 by 100 photo, a 100 by 100 photo, then an empty line.
            Console.SetIn(new StringReader(Photo(200, 100) + "\n" + Photo(100, 100) + "\n\n"));
            Tap("btnOthersMenu", "btnPictureMenu", "btnOthersMenu", "btnPictureMenu");
            // The second picture replaces the first in the grid, leaving one unnamed image.
            Assert.Equal(1, Element<Grid>("grid").Children.OfType<Image>().Count(image => image.Name == null));
            // The square 100 by 100 photo scales to 430 by 430.
            Assert.Equal((430, 430), (ShownPicture().PixelWidth, ShownPicture().PixelHeight));

            Tap("btnOthersMenu", "btnPictureMenu");
            // The empty answer cancels, and the picture shown stays.
            Assert.Equal((430, 430), (ShownPicture().PixelWidth, ShownPicture().PixelHeight));
            using (SKBitmap stored = Picture(note + ".00.png"))
            {
                // The stored file is the second picture, unchanged by the cancel.
                Assert.Equal((430, 430), (stored.Width, stored.Height));
            }
        }

        [Fact]
        public void SaveToPicturesPutsAJpegOfTheScreenInTheMediaLibrary()
        {
            MakeNote(1, 0);
            Start();
            Tap("btnOthersMenu", "btnPicture2MediaLibrary");
            // The JPEG lands in the MediaLibrary folder, named after the note.
            using (SKCodec codec = SKCodec.Create("MediaLibrary/TuYa 2020-01-01 10-00-00 00.ink.jpg"))
            {
                Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
                Assert.Equal((480, 800), (codec.Info.Width, codec.Info.Height));
            }
            Assert.Contains("photo chooser", output.ToString());
        }

        [Fact]
        public void ReminderFallsAtNowPlusTheChosenTimeAndOpensTheNote()
        {
            string note = MakeNote(1, 0);
            Start();
            DateTime before = DateTime.Now;
            // btnReminderMenu07 sets the reminder one day ahead.
            Tap("btnOthersMenu", "btnReminderMenu", "btnReminderMenu07");

            Reminder reminder = ScheduledActionService.GetActions<Reminder>().Single();
            Assert.Equal("TuYa", reminder.Title);
            Assert.Equal("/MainPage.xaml?param1=" + note, reminder.NavigationUri.OriginalString);
            // The window runs from one day after the tap's start to one day after now, so the
            // reminder was set from the time of the tap.
            Assert.InRange(reminder.BeginTime, before.AddDays(1), DateTime.Now.AddDays(1));
        }

        [Fact]
        public void LaunchFromAReminderOrATileOpensThatNote()
        {
            string older = MakeNote(1, 1);
            MakeNote(2, 0);
            // param1 opens the older day 1 blue note, not the newest one.
            Start("/MainPage.xaml?param1=" + older);
            Assert.Equal(older, page.filename);
            Assert.Equal(1, Strokes.Single().StylusPoints.Single().X);
            Assert.Equal("images/bgB.jpg", Background());

            Start("/MainPage.xaml?filename=" + older);
            // The filename parameter that tiles use opens the same note.
            Assert.Equal(older, page.filename);
        }

        [Fact]
        public void LaunchFromThePhotosHubMakesANewNoteHoldingThePicture()
        {
            string older = MakeNote(1, 0);
            Directory.CreateDirectory("MediaLibrary");
            File.Copy(Photo(200, 100), "MediaLibrary/photo 1.png");
            // The token names a file in the MediaLibrary folder; opening it makes a new note
            // holding that photo.
            Start("/MainPage.xaml?token=photo 1.png");

            string note = Notes().Single(name => name != older);
            Assert.Equal(note, page.filename);
            Assert.True(store.FileExists(note + ".00.png"));
            Assert.Equal((430, 215), (ShownPicture().PixelWidth, ShownPicture().PixelHeight));

            // back from the photo chooser, the page is navigated to again: the hub's picture makes no second note
            Console.SetIn(new StringReader(Photo(100, 100)));
            Tap("btnOthersMenu", "btnPictureMenu");
            // Still only one note besides the older one.
            Assert.Equal(note, Notes().Single(name => name != older));
            // The chooser's 100 by 100 photo replaced the hub's photo in that note.
            Assert.Equal((430, 430), (ShownPicture().PixelWidth, ShownPicture().PixelHeight));
        }
    }
}
