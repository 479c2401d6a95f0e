/*
 * Drives the note's ink through simulated touches on the ink surface and taps on menu buttons,
 * then checks the strokes on the page, the saved note file and its thumbnail. Each test calls
 * Start first; a later Start builds a new App that reads the store, which is how a save and reload
 * are checked. The tests cover saving and loading, the pen and eraser choice, the colour and size
 * menus, how the eraser cuts, undo and redo, and that an open menu keeps touches from drawing.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Xml.Linq;
using SkiaSharp;
using Xunit;

namespace tuya.Tests
{
    public class InkTests : TuYaTest
    {
        [Fact]
        public void DrawingMakesAStrokeSavedWithAThumbnailAndLoadedAgain()
        {
            Start();
            // Draw raises a down at (100,100), a move at (150,150), a move at (200,120) and the up
            // at (200,120) again; the stroke keeps three points, so the repeated up point adds
            // none.
            Draw(100, 100, 150, 150, 200, 120);
            Tap("btnExit");
            Assert.True(quit);

            string note = Notes().Single();
            // A note started with no notes in the store has colour index 0, so its name ends in "
            // 00.ink".
            Assert.Matches(@"^data/TuYa \d{4}-\d\d-\d\d \d\d-\d\d-\d\d 00\.ink$", note);
            XElement root;
            using (Stream stream = store.OpenFile(note, FileMode.Open))
            {
                root = XElement.Load(stream);
            }
            XElement stroke = root.Elements("Stroke.1.3.8").Single();
            XElement attributes = stroke.Element("Stroke.DrawingAttributes").Element("DrawingAttributes");
            // The first stroke uses the default pen, the same colour and 8 by 8 size that MakeNote
            // writes.
            Assert.Equal("#FF0000FF 8 8", $"{attributes.Attribute("Color").Value} {attributes.Attribute("Width").Value} {attributes.Attribute("Height").Value}");
            Assert.Equal(new[] { "100,100", "150,150", "200,120" }, stroke.Descendants("StylusPoint").Select(p => p.Attribute("X").Value + "," + p.Attribute("Y").Value));
            using (SKBitmap thumbnail = Picture(note + ".small.png"))
            {
                // 72 by 120 is the 480 by 800 screen of the capture test scaled to 15 percent.
                Assert.Equal((72, 120), (thumbnail.Width, thumbnail.Height));
            }

            // A new App reopens the newest note, which is the one just saved.
            Start();
            Stroke loaded = Strokes.Single();
            Assert.Equal("#FF0000FF", loaded.DrawingAttributes.Color.ToString());
            Assert.Equal(8, loaded.DrawingAttributes.Width);
            Assert.Equal("100,100 150,150 200,120", Points(loaded));

            // a phone whose language writes a decimal comma reads the note as it was written
            CultureInfo culture = CultureInfo.CurrentCulture;
            // InvariantCulture is read-only, so its NumberFormat can be changed only on a clone.
            CultureInfo.CurrentCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // Under this culture 10.5 prints as "10,5"; a note written and read with the current
            // culture would lose the point.
            CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = ".";
            try
            {
                Draw(10.5, 20.5, 30, 40);
                Tap("btnExit");
                Start();
                // Last() is the new stroke, since the note still holds the stroke from the first
                // part.
                Assert.Equal((10.5, 20.5), (Strokes.Last().StylusPoints[0].X, Strokes.Last().StylusPoints[0].Y));
            }
            finally
            {
                // Tests run one at a time, so the culture is restored before the next test starts.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PenMenuOffersPenAndEraserAndItsIconFollows()
        {
            Start();
            Tap("btnPenMenu");
            foreach (string name in new[] { "btnPen", "btnEraser", "btnPenColorMenu", "btnPenSizeMenu" })
            {
                // Opening the pen menu shows all four of its choices.
                Assert.Equal(Visibility.Visible, Element<Image>(name).Visibility);
            }
            Tap("btnEraser");
            Assert.Equal(Visibility.Collapsed, Element<Image>("btnEraser").Visibility);
            // The chosen tool's button hides and the menu button takes its very image instance.
            Assert.Same(Element<Image>("btnEraser").Source, Element<Image>("btnPenMenu").Source);
            Draw(100, 100, 200, 100);
            // With the eraser chosen, a touch adds no stroke.
            Assert.Empty(Strokes);

            // The pen menu is opened again, since choosing the eraser closed it.
            Tap("btnPenMenu", "btnPen");
            Assert.Same(Element<Image>("btnPen").Source, Element<Image>("btnPenMenu").Source);
            Draw(100, 100, 200, 100);
            Assert.Single(Strokes);
        }

        [Fact]
        public void PenColourMenuSetsTheNextStrokesColour()
        {
            Start();
            Tap("btnPenMenu", "btnPenColorMenu", "btnPenColorMenu1");
            Draw(100, 100, 200, 100);
            // Colour button 1 sets only the colour of strokes drawn after it.
            Assert.Equal("#FFFF0000", Strokes.Single().DrawingAttributes.Color.ToString());
        }

        [Fact]
        public void PenSizeMenuSetsTheNextStrokesWidth()
        {
            Start();
            Tap("btnPenMenu", "btnPenSizeMenu", "btnPenSizeMenu6");
            Draw(100, 100, 200, 100);
            // Size button 6 sets width and height alike, 24 against the default 8.
            Assert.Equal((24.0, 24.0), (Strokes.Single().DrawingAttributes.Width, Strokes.Single().DrawingAttributes.Height));
        }

        [Fact]
        public void EraserCutsWhereItComesWithinHalfTheStrokesWidth()
        {
            Start();
            // Eleven points from (100,100) to (200,100), 10 apart; with the default width 8, half
            // the width is 4.
            Draw(Enumerable.Range(0, 11).SelectMany(i => new double[] { 100 + 10 * i, 100 }).ToArray());
            Tap("btnPenMenu", "btnEraser");

            Draw(150, 50, 150, 150);
            // The eraser line at x 150 meets the point (150,100), which is dropped, and the stroke
            // splits in two.
            Assert.Equal(new[] { "100,100 110,100 120,100 130,100 140,100", "160,100 170,100 180,100 190,100 200,100" }, Strokes.Select(Points));

            Draw(205, 50, 205, 150);
            // At x 205 the nearest point, (200,100), is 5 away, more than 4, so nothing changes.
            Assert.Equal(new[] { "100,100 110,100 120,100 130,100 140,100", "160,100 170,100 180,100 190,100 200,100" }, Strokes.Select(Points));

            Draw(203, 50, 203, 150);
            // At x 203 the point (200,100) is 3 away, within 4, so only that end point goes.
            Assert.Equal(new[] { "100,100 110,100 120,100 130,100 140,100", "160,100 170,100 180,100 190,100" }, Strokes.Select(Points));
        }

        [Fact]
        public void UndoTakesBackTheLastStrokeAndRedoPutsItBack()
        {
            Start();
            Draw(100, 100, 200, 100);
            Draw(100, 200, 200, 200);

            Tap("btnUndo");
            // Undo removes the newest stroke.
            Assert.Equal("100,100 200,100", Points(Strokes.Single()));
            Tap("btnRedo");
            Assert.Equal(new[] { "100,100 200,100", "100,200 200,200" }, Strokes.Select(Points));

            // taken back or put back after the note was saved, a stroke is saved when the note is left
            Tap("btnOthersMenu", "btnOthersMenu", "btnUndo", "btnExit");
            Start();
            Assert.Equal("100,100 200,100", Points(Strokes.Single()));
            Draw(100, 200, 200, 200);
            // A stroke undone, saved, then redone must be in the file after exit.
            Tap("btnUndo", "btnOthersMenu", "btnOthersMenu", "btnRedo", "btnExit");
            Start();
            Assert.Equal(2, Strokes.Count);
        }

        [Fact]
        public void TouchesDrawNothingWhileAMenuIsOpen()
        {
            Start();
            Tap("btnPenMenu");
            Draw(100, 100, 200, 100);
            // While the pen menu is open, a touch on the ink adds no stroke.
            Assert.Empty(Strokes);
        }
    }
}
