/*
 * Checks how the page moves between notes: the background colour menu opens the newest note of a
 * colour or starts one, the all-notes list shows thumbnails six to a page, and back, forward, new
 * and delete save the open note and pick the next one. Notes come from MakeNote, whose colour
 * index gives the background: 0 yellow, 1 blue, 2 green. The back key, the screen capture and the
 * JPEG encoding are checked last.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SkiaSharp;
using Xunit;

namespace tuya.Tests
{
    public class NoteTests : TuYaTest
    {
        [Fact]
        public void NoteColourWithoutSuchANoteStartsANewOneOfThatColour()
        {
            // The only note has colour 0, so choosing blue finds none and starts an empty blue
            // note.
            MakeNote(1, 0);
            Start();
            Tap("btnBGcolorMenu", "btnBGcolorB");
            Assert.Equal("images/bgB.jpg", Background());
            Assert.Empty(Strokes);

            Draw(100, 100, 200, 100);
            Tap("btnExit");
            Assert.Equal(2, Notes().Length);
            // The new note is named with the time it is saved, which sorts after the 2020 notes,
            // and ends in blue's index 01.
            Assert.EndsWith(" 01.ink", Notes().Last());
        }

        [Fact]
        public void NoteColourOpensTheNewestNoteOfThatColour()
        {
            MakeNote(1, 1);
            // Of the two blue notes, day 2 is newer; the day 3 note is yellow and is passed over.
            string newestBlue = MakeNote(2, 1);
            MakeNote(3, 0);
            Start();
            Tap("btnBGcolorMenu", "btnBGcolorB");
            Assert.Equal(newestBlue, page.filename);
            Assert.Equal("images/bgB.jpg", Background());
        }

        [Fact]
        public void AllNotesShowsSixAtATimeAndOpensTheOneTapped()
        {
            // Days 1 to 7 get colours day % 4, that is 1, 2, 3, 0, 1, 2, 3.
            string[] notes = Enumerable.Range(1, 7).Select(day => MakeNote(day, day % 4)).ToArray();
            Start();
            Tap("btnBGcolorMenu", "btnBGcolorA");
            string[] buttons = Enumerable.Range(0, 6).Select(i => "btnNote" + i).ToArray();
            Assert.All(buttons, name => Assert.Equal(Visibility.Visible, Element<Image>(name).Visibility));
            var newest = (WriteableBitmap)Element<Image>("btnNote0").Source;
            Assert.Equal((150, 150), (newest.PixelWidth, newest.PixelHeight));
            // Pixels are packed ARGB ints, read at row 100, column 10, which is index 15010 in a
            // 150-wide bitmap.
            Assert.Equal(unchecked((int)0xFFFAAFC8), newest.Pixels[100 * 150 + 10]); // colorPnote, the newest note's colour
            // The ink surface is hidden while the list is shown.
            Assert.Equal(Visibility.Collapsed, Element<InkPresenter>("inkSurface").Visibility);

            Tap("btnForward");
            Assert.Equal(Visibility.Visible, Element<Image>("btnNote0").Visibility);
            // Seven notes at six a page leave one note for the second page.
            Assert.All(buttons.Skip(1), name => Assert.Equal(Visibility.Collapsed, Element<Image>(name).Visibility));
            Tap("btnBack");
            Assert.All(buttons, name => Assert.Equal(Visibility.Visible, Element<Image>(name).Visibility));

            Tap("btnNote2");
            // The list is newest first, so btnNote2 is the day 5 note, notes[4], whose one point
            // has X 5.
            Assert.Equal(notes[4], page.filename);
            Assert.Equal(5, Strokes.Single().StylusPoints.Single().X);
            Assert.Equal(Visibility.Collapsed, Element<Image>("btnNote0").Visibility);
            Assert.Equal(Visibility.Visible, Element<InkPresenter>("inkSurface").Visibility);
        }

        [Fact]
        public void BackAndForwardSaveTheNoteAndOpenTheOlderOrNewerOne()
        {
            string[] notes = { MakeNote(1, 0), MakeNote(2, 1), MakeNote(3, 0) };
            Start();
            // Start opened notes[2], the newest; this stroke joins MakeNote's.
            Draw(100, 100, 200, 100);

            Tap("btnBack");
            Assert.Equal(notes[1], page.filename);
            Tap("btnBack", "btnBack");
            // The second back from notes[1] reaches notes[0], and the third leaves it open.
            Assert.Equal(notes[0], page.filename);
            Tap("btnForward");
            Assert.Equal(notes[1], page.filename);
            Tap("btnForward");
            // Back at notes[2], its MakeNote stroke and the drawn one show that leaving with back
            // saved the drawing.
            Assert.Equal(2, Strokes.Count);
        }

        [Fact]
        public void NewSavesTheNoteAndStartsAnEmptyOneOfTheSameColour()
        {
            MakeNote(1, 2);
            Start();
            Draw(100, 100, 200, 100);
            Tap("btnNewDeleteMenu", "btnNew");
            // The new note has no file until it is saved.
            Assert.Null(page.filename);
            Assert.Empty(Strokes);
            // The new note keeps the green of the note that was open.
            Assert.Equal("images/bgG.jpg", Background());

            Draw(100, 100, 200, 100);
            Tap("btnExit");
            Assert.Equal(2, Notes().Length);
            Assert.EndsWith(" 02.ink", Notes().Last());
            // The day 1 green note, reopened by its name, holds MakeNote's stroke and the one New
            // saved.
            Start("/MainPage.xaml?param1=data/TuYa 2020-01-01 10-00-00 02.ink");
            Assert.Equal(2, Strokes.Count);
        }

        [Fact]
        public void DeleteRemovesTheNotesFilesAndTileAndOpensTheNewestLeft()
        {
            string older = MakeNote(1, 0);
            MakeNote(2, 1);
            // The day 3 note is the newest, so Start opens it.
            string note = MakeNote(3, 0);
            Start();
            Draw(100, 100, 200, 100);
            Tap("btnOthersMenu", "btnPin");
            // An empty picture file for the note, so the delete is checked against every file that
            // shares its name.
            Write(note + ".00.png", "");
            // Pinning saved the note, which wrote its thumbnail.
            Assert.True(store.FileExists(note + ".small.png"));

            Tap("btnNewDeleteMenu", "btnDelete");
            // The deleted note's files are gone and the day 2 note, the newest left, is open.
            Assert.Equal(new[] { older, "data/TuYa 2020-01-02 10-00-00 01.ink" }, Notes());
            Assert.Empty(store.GetFileNames("data/TuYa 2020-01-03*"));
            Assert.Empty(store.GetFileNames("Shared/ShellContent/*"));
            Assert.Empty(Microsoft.Phone.Shell.ShellTile.ActiveTiles);
            Assert.Equal("data/TuYa 2020-01-02 10-00-00 01.ink", page.filename);
        }

        [Fact]
        public void BackSavesTheNoteAndQuitsUnlessAMenuIsOpen()
        {
            Start();
            Draw(100, 100, 200, 100);
            Tap("btnPenMenu");
            page.RaiseBackKeyPress();
            // With a menu open, the back key closes it and the app stays open.
            Assert.False(quit);

            Tap("btnPenMenu");
            page.RaiseBackKeyPress();
            Assert.True(quit);
            Start();
            // Quitting through the back key saved the stroke.
            Assert.Single(Strokes);
        }

        [Fact]
        public void ScreenCaptureWritesAPngIntoScreenshots()
        {
            Start();
            // SceenCapture is called by its name as it stands.
            page.SceenCapture();
            string screenshot = store.GetFileNames("screenshots/*").Single();
            Assert.Matches(@"^TuYa \d{4}-\d\d-\d\d \d\d-\d\d-\d\d\.png$", screenshot);
            using (SKBitmap picture = Picture("screenshots/" + screenshot))
            {
                // The capture is the whole 480 by 800 screen.
                Assert.Equal((480, 800), (picture.Width, picture.Height));
            }
        }

        [Fact]
        public void EncodeToJpegGivesTheBitmapsJpegBytes()
        {
            Start();
            // A blank 30 by 20 bitmap; only its format and size are checked.
            byte[] jpeg = page.EncodeToJpeg(new WriteableBitmap(30, 20));
            using (SKCodec codec = SKCodec.Create(new SKMemoryStream(jpeg)))
            {
                Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
                Assert.Equal((30, 20), (codec.Info.Width, codec.Info.Height));
            }
        }
    }
}
