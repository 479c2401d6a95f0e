using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;

using System.IO;
using System.IO.IsolatedStorage;

using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;

using System.Xml.Linq;
using Microsoft.Phone.Scheduler;

using ImageTools;
using ImageTools.IO;
using System.Windows.Resources;

using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;
using ImageTools.IO.Png;

namespace tuya
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Every note file ends in this suffix; the colour digit is read back as the fifth
        /// character from the end, just before it.
        /// </summary>
        const string FILEEXTENSION = ".ink";
        /// <summary>
        /// Appended to the Stroke and Pictures element names on save, and PageLoad only looks for
        /// elements with the same suffix, so a file whose elements carry another suffix loads as an
        /// empty page.
        /// </summary>
        const string XMLVERSION = ".1.3.8";
        /// <summary>
        /// Folder prefix for notes; GetFileNames returns bare names, so code that loops over its
        /// results adds this prefix back before opening, moving or deleting a file.
        /// </summary>
        const string DATAFOLDER = "data/";
        /// <summary>
        /// A thumbnail's name is the note name plus this suffix, e.g. "data/TuYa &lt;timestamp&gt;
        /// 02.ink.small.png"; the overview grid and the tile both read it.
        /// </summary>
        const string FILEEXTENSIONSMALL = ".small.png";
        /// <summary>
        /// Used for attached pictures (note name + ".00" + this suffix) and for screen captures in
        /// the screenshots folder.
        /// </summary>
        const string FILEEXTENSIONPICTURES = ".png";
        /// <summary>
        /// Tile images go here because the shell only takes local tile backgrounds from the
        /// Shared/ShellContent folder of isolated storage.
        /// </summary>
        const string LIVETILEFOLDER = "Shared/ShellContent/";
        const string FILEEXTENSIONLIVETILE = ".jpg";
        /// <summary>
        /// Number of real note colours. The value itself also serves as the all-colours index into
        /// bgFilename, and as the modulus that maps any colour digit back into 0–3.
        /// </summary>
        const int MAXNOTEBG = 4;
        /// <summary>
        /// Number of slots in the overview grid, and the step by which Back and Forward page it.
        /// </summary>
        const int MAXNOTEBUTTON = 6;
        /// <summary>
        /// Capacity of the pictures array; once this many pictures are attached, a new one replaces
        /// the last.
        /// </summary>
        const int MAXPICTURE = 1;

        /// <summary>
        /// Set from the name of a tapped ellipse in selectColor and to "blue" in initAll; the ink
        /// colour itself comes from PenColor.
        /// </summary>
        string colour = "white";

        Point point;
        Point old_point;
        Boolean draw;

        public App app;

        /// <summary>
        /// Indexed by bgColorIndex; the fifth entry, at index MAXNOTEBG, is the background shown
        /// while the all-colours filter is active.
        /// </summary>
        public string[] bgFilename = { "images/bgY.jpg", "images/bgB.jpg", "images/bgG.jpg", "images/bgP.jpg", "images/bg.jpg" };

        /// <summary>
        /// Coloured note paper for grid thumbnails and tiles, indexed by a note's colour digit
        /// modulo MAXNOTEBG.
        /// </summary>
        string[] colorNote = { "images/colorYnote.png", "images/colorBnote.png", "images/colorGnote.png", "images/colorPnote.png" };
        /// <summary>
        /// Degrees by which each colour's thumbnail is turned before it is pasted on its paper;
        /// same index as colorNote.
        /// </summary>
        int[] colorNoteRotataAngle = { -4, 1, -4, 4 };
        /// <summary>
        /// Pin images are chosen not by the note colour but by the last digit of the seconds in the
        /// note's timestamp modulo 4, so pins vary between notes of one colour.
        /// </summary>
        string[] colorPin = { "images/pinColorY.png", "images/pinColorB.png", "images/pinColorG.png", "images/pinColorR.png" };

        public Color[] bgColors = { Color.FromArgb(255, 250, 250, 125), Color.FromArgb(255, 175, 225, 250), Color.FromArgb(255, 160, 250, 125), Color.FromArgb(255, 250, 175, 200), Color.FromArgb(255, 250, 250, 125) };

        /// <summary>
        /// Seven pen colours in the order of the buttons btnPenColorMenu0 to 6; PenColor holds an
        /// index into this array.
        /// </summary>
        public Color[] penColors = { Color.FromArgb(255, 0, 0, 255), Color.FromArgb(255, 255, 0, 0), Color.FromArgb(255, 0, 200, 0), Color.FromArgb(255, 255, 255, 0), Color.FromArgb(255, 255, 0, 255), Color.FromArgb(255, 139, 69, 19), Color.FromArgb(255, 0, 0, 0), };
        /// <summary>
        /// Stroke widths in pixels in the order of the buttons btnPenSizeMenu0 to 6; PenWidth holds
        /// an index into this array, not a width.
        /// </summary>
        public int[] penSizes = { 1, 4, 8, 12, 16, 20, 24 };

        /// <summary>
        /// Each menu flag is true while that menu is open. The show* methods flip the flag, so
        /// setting it to true and then calling the method closes the menu.
        /// </summary>
        public bool bgColorMenu;
        /// <summary>
        /// Values 0–3 pick a note colour and limit the note list to it; MAXNOTEBG means all colours
        /// and is the mode that uses the overview grid.
        /// </summary>
        public int bgColorIndex;
        public int bgColor;

        /// <summary>
        /// One flag shared by every top-level menu: the last show call that ran decides its value.
        /// While it is true, exit only saves and Back and Forward do nothing.
        /// </summary>
        public bool MenuShown;
        /// <summary>
        /// True while the six-note overview grid stands in for the ink surface; drawing and most
        /// menus ignore taps then.
        /// </summary>
        public bool AllFilesShown;

        public bool penMenu;
        public bool penColorMenu;
        public int penColorSelection;
        public bool penSizeMenu;
        public int penSizeSelection;

        /// <summary>
        /// Only PEN and ERASER are acted on by the touch handlers and the pen icon in this page.
        /// </summary>
        enum PENTYPE
        {
            PEN=0,             //Normal stroke
            ERASER,           //incremental eraser
            HIGHLIGHTER,
            CRAYON
        };

        PENTYPE PenType;
        /// <summary>
        /// PenWidth and PenColor are indices into penSizes and penColors; EraserWidth and
        /// HighLighterWidth are not read by the handlers here.
        /// </summary>
        public int PenWidth;
        public int EraserWidth;
        public int HighLighterWidth;
        public int PenColor;

        /// <summary>
        /// Stroke being drawn. It is added to the surface at touch-down so it renders while move
        /// events append points, and it is set to null on release and after each save.
        /// </summary>
        public Stroke _inkStroke;
        StylusPointCollection _erasePoints;

        public bool newDeleteMenu;
        public bool othersMenu;        
        public bool reminderMenu;
        public int reminderSelection;

        public bool ReminderLoaded;
        public bool TileLoaded;
        public bool TokenLoaded;

        IsolatedStorageFile _isf;

        /// <summary>
        /// Position of the open note in filenames, or -1 when the current colour filter matched no
        /// file.
        /// </summary>
        int filenameIt;
        /// <summary>
        /// Index in filenames of the note shown in grid slot 0; slots 1 to 5 show the next older
        /// notes.
        /// </summary>
        int filenameItEnd;
        /// <summary>
        /// Bare file names from the last rescanDirectory, sorted so the newest timestamp is last.
        /// </summary>
        string[] filenames;

        /// <summary>
        /// Attached pictures are Image children of grid inserted just below inkSurface;
        /// picturesCount says how many array entries are in use.
        /// </summary>
        public Image[] pictures;
        public int picturesCount;
        /// <summary>
        /// Decoded photo handed from the photo chooser or a media-library token to
        /// PhotoChooserSaved.
        /// </summary>
        public BitmapImage tempPic;

        /// <summary>
        /// Undo pushes removed strokes here and redo pops them back onto the surface.
        /// </summary>
        public Stack<Stroke> m_stackRemovedStrokes = new Stack<Stroke>();

        IEnumerable<ScheduledNotification> notifications;
        /// <summary>
        /// Last touch position while erasing. Each move hit-tests the path from this point to the
        /// new points, so a fast swipe still erases strokes crossed between two samples.
        /// </summary>
        StylusPoint? _lastPoint = null;
        DrawingAttributes _drawingAttributes = new DrawingAttributes();

        /// <summary>
        /// Indeterminate progress indicator in the system tray, shown while saving and hidden after
        /// loading.
        /// </summary>
        public ProgressIndicator prog = null;

        /// <summary>
        /// Reminder offsets in minutes, indexed by reminderSelection; e.g. index 4 is 120 minutes,
        /// shown as "+2:00", and index 7 is 1440 minutes, shown as "+1".
        /// </summary>
        public double[] reminderTimes = new double[]{5, 15, 30, 60, 120, 240, 480, 1440, 2880, 10080, 10080, 10080*2};

        /// <summary>
        /// isDirty lets PageSave write at all; isNew makes generateFilename create a fresh name
        /// instead of keeping filename.
        /// </summary>
        public bool isDirty;
        public bool isNew;
        public string filename;
        /// <summary>
        /// Renames thumbnails stored with the bare ".ink.small" ending to the ".ink.small.png" name
        /// the rest of the page reads, then runs initAll. A storage error during the rename is only
        /// written to the console, so start-up goes on.
        /// </summary>
        public MainPage()
        {
            this.InitializeComponent();

            try
            {
                _isf = IsolatedStorageFile.GetUserStoreForApplication();

                // Each ? matches one character, so the pattern covers exactly the timestamp and
                // two-digit colour of the note naming scheme.
                string seachstring = DATAFOLDER + "TuYa ????-??-?? ??-??-?? ??.ink.small";
                // Enumerate files/sub folders of "root".
                var SrcFiles = _isf.GetFileNames(seachstring);
                foreach (var FileName in SrcFiles)
                {
                    // The names come back without the folder, so the data/ prefix is put back
                    // before checking and moving.
                    if (_isf.FileExists(DATAFOLDER + FileName))
                    {
                        // Appending ".png" to "….ink.small" gives "….ink.small.png", the same name
                        // as note path + FILEEXTENSIONSMALL.
                        _isf.MoveFile(DATAFOLDER + FileName,DATAFOLDER + FileName + FILEEXTENSIONPICTURES);
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }


            initAll();
        }

        /// <summary>
        /// Sets up the tray, image codecs, storage folders, menus and pen, then opens the newest
        /// note of any colour, or a blank page of colour 0 when there is none.
        /// </summary>
        void initAll()
        {
            //remove old Reminders...
            notifications = ScheduledActionService.GetActions<ScheduledNotification>();
            // Notifications whose start time has passed are unregistered. Because addReminder
            // names each reminder after its note file, this also frees the name for a new reminder
            // on that note.
            for (int i = 0; i < notifications.Count(); i++)
            {
                if (notifications.ElementAt(i).BeginTime < DateTime.Now)
                {
                    ScheduledActionService.Remove(notifications.ElementAt(i).Name);
                }
            }


            app = (App)System.Windows.Application.Current;
            // The 40-pixel bottom margin keeps the drawing area clear of the bottom toolbar.
            inkSurface.Margin = new Thickness(0, 0, 0, 40); //size of buttom toolbar!

            SystemTray.SetIsVisible(this, true);
            prog = new ProgressIndicator();
            prog.IsVisible = false;
            prog.IsIndeterminate = true;
            SystemTray.SetProgressIndicator(this, prog);

            // ImageTools needs the PNG codec registered before ExtendedImage encoding is used in
            // SceenCapture, saveImage and PhotoChooserSaved.
            Decoders.AddDecoder<PngDecoder>();
            Encoders.AddEncoder<PngEncoder>();

            _isf = IsolatedStorageFile.GetUserStoreForApplication();
            // Both folders are created on every start; CreateDirectory leaves a folder that
            // already exists as it is.
            _isf.CreateDirectory("screenshots");
            _isf.CreateDirectory("data");

            pictures = new Image[MAXPICTURE];


            old_point = point;

            this.colour = "blue"; //Standard DrawingColor...

            // Each menu flag is set to true right before its show method flips it, so every menu
            // starts closed and MenuShown ends false.
            this.bgColorMenu = true; showBgColorMenu();

            this.penMenu = true; showPenMenu();

            this.newDeleteMenu = true; showNewDeleteMenu();
            this.othersMenu = true; showOthersMenu();
            // The default reminder choice is index 2, i.e. 30 minutes.
            this.reminderSelection = 2; this.reminderMenu = true; showReminderMenu();

            this.MenuShown = false;
            this.AllFilesShown = false;

            // The pen starts blue (colour index 0) with size index 2, i.e. 8 pixels; the colour
            // and size submenus start closed by the same set-then-toggle pattern.
            this.penColorSelection = 0; this.PenColor = this.penColorSelection; this.penColorMenu = true; showPenColorMenu();
            this.penSizeSelection = 2; this.PenWidth = this.penSizeSelection; this.penSizeMenu = true; showPenSizeMenu();
            this.PenType = PENTYPE.PEN;
            // Draws the pen and eraser icons from these settings and puts the pen icon on the pen
            // menu button.
            updatePenButton();



            hideALLFiles();

            // Scanning with the all-colours index lists notes of every colour, so start-up selects
            // the newest note overall.
            this.bgColorIndex = MAXNOTEBG; //is changed later to actual screen
            rescanDirectory(); // scan directory and set variable "filename"


            if (filenames.Count() > 0)
            {
                // PageLoad sets bgColorIndex to the loaded note's colour to pick its background;
                // the next line sets it back to all colours so Back and Forward keep walking the
                // full list.
                PageLoad();
                this.bgColorIndex = MAXNOTEBG; //since it could be any color now
            }
            else
            {
                // With no notes the first page uses colour 0, and PageNew leaves filename null
                // until the first save generates one.
                this.bgColorIndex = 0;
                PageNew();
            }


            updateBgColorButton();
        }

        /// <summary>
        /// Attaches the touch handlers to the ink surface and sends every button of a menu to one
        /// shared handler that tells buttons apart by their Name. A menu's own button matches none
        /// of the names, so tapping it only opens or closes that menu.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            inkSurface.MouseLeftButtonDown += new MouseButtonEventHandler(inkSurface_MouseLeftButtonDown);
            inkSurface.MouseMove += new MouseEventHandler(inkSurface_MouseMove);
            inkSurface.MouseLeftButtonUp += new MouseButtonEventHandler(inkSurface_MouseLeftButtonUp);

            //BackgroundColors
            this.btnBGcolorMenu.MouseLeftButtonDown += new MouseButtonEventHandler(btnBGcolorSelect_MouseLeftButtonDown);
            this.btnBGcolorY.MouseLeftButtonDown += new MouseButtonEventHandler(btnBGcolorSelect_MouseLeftButtonDown);
            this.btnBGcolorB.MouseLeftButtonDown += new MouseButtonEventHandler(btnBGcolorSelect_MouseLeftButtonDown);
            this.btnBGcolorG.MouseLeftButtonDown += new MouseButtonEventHandler(btnBGcolorSelect_MouseLeftButtonDown);
            this.btnBGcolorP.MouseLeftButtonDown += new MouseButtonEventHandler(btnBGcolorSelect_MouseLeftButtonDown);
            this.btnBGcolorA.MouseLeftButtonDown += new MouseButtonEventHandler(btnBGcolorSelect_MouseLeftButtonDown);


            //Pens
            this.btnPenMenu.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSelect_MouseLeftButtonDown);
            this.btnPen.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSelect_MouseLeftButtonDown);
            this.btnEraser.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSelect_MouseLeftButtonDown);

            // The size and colour submenus each have their own opener so that each can refuse to
            // open while the other one is open.
            this.btnPenColorMenu.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenColorMenu_MouseLeftButtonDown);
            this.btnPenColorMenu0.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenColorSelect_MouseLeftButtonDown);
            this.btnPenColorMenu1.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenColorSelect_MouseLeftButtonDown);
            this.btnPenColorMenu2.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenColorSelect_MouseLeftButtonDown);
            this.btnPenColorMenu3.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenColorSelect_MouseLeftButtonDown);
            this.btnPenColorMenu4.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenColorSelect_MouseLeftButtonDown);
            this.btnPenColorMenu5.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenColorSelect_MouseLeftButtonDown);
            this.btnPenColorMenu6.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenColorSelect_MouseLeftButtonDown);

            this.btnPenSizeMenu.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSizeMenu_MouseLeftButtonDown);
            this.btnPenSizeMenu0.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSizeSelect_MouseLeftButtonDown);
            this.btnPenSizeMenu1.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSizeSelect_MouseLeftButtonDown);
            this.btnPenSizeMenu2.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSizeSelect_MouseLeftButtonDown);
            this.btnPenSizeMenu3.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSizeSelect_MouseLeftButtonDown);
            this.btnPenSizeMenu4.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSizeSelect_MouseLeftButtonDown);
            this.btnPenSizeMenu5.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSizeSelect_MouseLeftButtonDown);
            this.btnPenSizeMenu6.MouseLeftButtonDown += new MouseButtonEventHandler(btnPenSizeSelect_MouseLeftButtonDown);

            //Files
            this.btnNote0.MouseLeftButtonDown += new MouseButtonEventHandler(btnNoteSelect_MouseLeftButtonDown);
            this.btnNote1.MouseLeftButtonDown += new MouseButtonEventHandler(btnNoteSelect_MouseLeftButtonDown);
            this.btnNote2.MouseLeftButtonDown += new MouseButtonEventHandler(btnNoteSelect_MouseLeftButtonDown);
            this.btnNote3.MouseLeftButtonDown += new MouseButtonEventHandler(btnNoteSelect_MouseLeftButtonDown);
            this.btnNote4.MouseLeftButtonDown += new MouseButtonEventHandler(btnNoteSelect_MouseLeftButtonDown);
            this.btnNote5.MouseLeftButtonDown += new MouseButtonEventHandler(btnNoteSelect_MouseLeftButtonDown);

            this.btnNewDeleteMenu.MouseLeftButtonDown += new MouseButtonEventHandler(btnNewDeleteSelect_MouseLeftButtonDown);
            this.btnNew.MouseLeftButtonDown += new MouseButtonEventHandler(btnNewDeleteSelect_MouseLeftButtonDown);
            this.btnDelete.MouseLeftButtonDown += new MouseButtonEventHandler(btnNewDeleteSelect_MouseLeftButtonDown);

            this.btnOthersMenu.MouseLeftButtonDown += new MouseButtonEventHandler(btnOthersSelect_MouseLeftButtonDown);
            this.btnPin.MouseLeftButtonDown += new MouseButtonEventHandler(btnOthersSelect_MouseLeftButtonDown);
            this.btnPictureMenu.MouseLeftButtonDown += new MouseButtonEventHandler(btnOthersSelect_MouseLeftButtonDown);
            this.btnPicture2MediaLibrary.MouseLeftButtonDown += new MouseButtonEventHandler(btnOthersSelect_MouseLeftButtonDown);

            this.btnReminderMenu.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenu_MouseLeftButtonDown);
            this.btnReminderMenu00.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenuSelect_MouseLeftButtonDown);
            this.btnReminderMenu01.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenuSelect_MouseLeftButtonDown);
            this.btnReminderMenu02.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenuSelect_MouseLeftButtonDown);
            this.btnReminderMenu03.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenuSelect_MouseLeftButtonDown);
            this.btnReminderMenu04.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenuSelect_MouseLeftButtonDown);
            this.btnReminderMenu05.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenuSelect_MouseLeftButtonDown);
            this.btnReminderMenu06.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenuSelect_MouseLeftButtonDown);
            this.btnReminderMenu07.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenuSelect_MouseLeftButtonDown);
            this.btnReminderMenu08.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenuSelect_MouseLeftButtonDown);
            this.btnReminderMenu09.MouseLeftButtonDown += new MouseButtonEventHandler(btnReminderMenuSelect_MouseLeftButtonDown);
        }

        //-------------------------------------------------------
        //------------ Page Load and Save -----------------------
        //-------------------------------------------------------

        public void PageLoad()
        {
            // Pictures and strokes are cleared before reading, so a missing or unreadable file
            // leaves an empty page on the background of the current bgColorIndex.
            removePictures();
            inkSurface.Strokes.Clear();

            // A null filename, as after PageNew or a scan that matched nothing, skips reading and
            // only sets the background further down.
            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    if (_isf.FileExists(filename))
                    {

                        using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            XElement NoteXML;

                            // Drawing attributes are parsed from the DrawingAttributes elements of
                            // each Stroke element, and every Stroke.StylusPoints block then
                            // becomes its own Stroke that uses the attributes parsed last.
                            Stroke stroke = new Stroke();
                            StrokeCollection strokeCollection = new StrokeCollection();

                            DrawingAttributes drawingAttributes = new DrawingAttributes();

                            IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(filename, FileMode.Open, isoStore);

                            TextReader reader = new StreamReader(fileStream);


                            // The whole file is read and parsed at once; malformed XML throws into
                            // the catch below, which leaves an empty page and keeps isDirty and
                            // isNew as they were.
                            NoteXML = XElement.Parse(reader.ReadToEnd());

                            foreach (XElement strokes in NoteXML.Elements("Stroke" + XMLVERSION))
                            {

                                foreach (XElement drawingAttributesXML in strokes.Elements("Stroke.DrawingAttributes").Elements("DrawingAttributes"))
                                {
                                    // get All Stroke.DrawingAttributes
                                    DrawingAttributes drawingAttributeslocal = new DrawingAttributes();

                                    // Colours are stored as Color.ToString writes them,
                                    // "#AARRGGBB", so the pairs at offsets 1, 3, 5 and 7 are
                                    // alpha, red, green and blue; e.g. "#FF0000FF" gives 255, 0,
                                    // 0, 255, the blue of penColors[0].
                                    drawingAttributeslocal.Color = Color.FromArgb(
                                        byte.Parse(drawingAttributesXML.Attribute("Color").Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber),
                                        byte.Parse(drawingAttributesXML.Attribute("Color").Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber),
                                        byte.Parse(drawingAttributesXML.Attribute("Color").Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber),
                                        byte.Parse(drawingAttributesXML.Attribute("Color").Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber)
                                        );
                                    drawingAttributeslocal.OutlineColor = Color.FromArgb(
                                        byte.Parse(drawingAttributesXML.Attribute("OutlineColor").Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber),
                                        byte.Parse(drawingAttributesXML.Attribute("OutlineColor").Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber),
                                        byte.Parse(drawingAttributesXML.Attribute("OutlineColor").Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber),
                                        byte.Parse(drawingAttributesXML.Attribute("OutlineColor").Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber)
                                        );

                                    // The invariant culture matches how XAttribute wrote the
                                    // numbers, so a device locale with a decimal comma still
                                    // parses values such as "12.5".
                                    drawingAttributeslocal.Width = Double.Parse(drawingAttributesXML.Attribute("Width").Value, System.Globalization.CultureInfo.InvariantCulture);
                                    drawingAttributeslocal.Height = Double.Parse(drawingAttributesXML.Attribute("Height").Value, System.Globalization.CultureInfo.InvariantCulture);
                                    drawingAttributes = drawingAttributeslocal;
                                }

                                foreach (XElement stylusPoints in strokes.Elements("Stroke.StylusPoints"))
                                {
                                    // get All Stroke.StylusPoints within a Stroke
                                    stroke = new Stroke();
                                    stroke.DrawingAttributes = drawingAttributes;
                                    foreach (XElement stylusPoint in stylusPoints.Elements("StylusPoint"))
                                    {
                                        // Only X and Y are restored; pressure is neither saved nor
                                        // read, so each loaded point keeps the StylusPoint
                                        // default.
                                        stroke.StylusPoints.Add(new StylusPoint()
                                        {
                                            X = Double.Parse(stylusPoint.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture),
                                            Y = Double.Parse(stylusPoint.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture),
                                        });
                                    }
                                    strokeCollection.Add(stroke);
                                }
                            }
                            // The parsed strokes replace the surface's collection in one
                            // assignment.
                            inkSurface.Strokes = strokeCollection;

                            //reload Pictures
                            for (int i = 0; i < picturesCount; i++)
                            {
                                this.grid.Children.RemoveAt(this.grid.Children.IndexOf(pictures[i]));
                            }
                            picturesCount = 0;
                            foreach (XElement pictureCollection in NoteXML.Elements("Pictures" + XMLVERSION))
                            {

                                foreach (XElement picture in pictureCollection.Elements("Image"))
                                {
                                    // Picture files are numbered by position, e.g. "data/TuYa
                                    // <timestamp> 02.ink.00.png" for the first; an Image element
                                    // whose file is missing is skipped and does not advance
                                    // picturesCount.
                                    string filenameFile = filename + String.Format(".{0:00}", picturesCount) + FILEEXTENSIONPICTURES;


                                    if (_isf.FileExists(filenameFile))
                                    {
                                        this.pictures[picturesCount] = new Image();
                                        var bitmap = new BitmapImage();
                                        using (var stream = _isf.OpenFile(filenameFile, FileMode.Open, FileAccess.Read))
                                        {
                                            bitmap.SetSource(stream);
                                        }
                                        this.pictures[picturesCount].Source = bitmap;
                                        // Only Height and Width come from the XML; stretch,
                                        // alignment and the 26/28 margin are fixed here, matching
                                        // the values PhotoChooserSaved gives a new picture.
                                        this.pictures[picturesCount].Height = Double.Parse(picture.Attribute("Height").Value, System.Globalization.CultureInfo.InvariantCulture);
                                        this.pictures[picturesCount].Width = Double.Parse(picture.Attribute("Width").Value, System.Globalization.CultureInfo.InvariantCulture);
                                        this.pictures[picturesCount].Stretch = Stretch.Uniform;

                                        this.pictures[picturesCount].HorizontalAlignment = HorizontalAlignment.Left;
                                        this.pictures[picturesCount].VerticalAlignment = VerticalAlignment.Top;
                                        this.pictures[picturesCount].Margin = new Thickness(26,28,0,0);


                                        // Inserting at inkSurface's own index puts the picture
                                        // just before it among grid's children, so it is drawn
                                        // beneath the ink.
                                        this.grid.Children.Insert(this.grid.Children.IndexOf(inkSurface), this.pictures[picturesCount]);



                                        if (picturesCount < MAXPICTURE)
                                        {
                                            this.picturesCount++;
                                        }
                                    }
                                }
                            }


                            reader.Dispose();
                            fileStream.Dispose();

                        }

                        // A note just loaded is clean and already named, so the next save
                        // overwrites this same file instead of creating a new one.
                        isDirty = false;
                        isNew = false;

                        // The fifth character from the end is the last digit of the colour field:
                        // "…ss 02.ink" yields "2", so the note is shown on bgFilename[2]; digits
                        // above 3 wrap into 0–3.
                        this.bgColorIndex = System.Convert.ToInt32(filename.Substring(filename.Count() - 5, 1)) % MAXNOTEBG;
                    }


                }
                catch (Exception e)
                {
                        System.Console.WriteLine(e.Message);
                }


            }
            // With bgColorIndex at MAXNOTEBG this shows the all-colours background.
            imgBackground.Source = new BitmapImage(new Uri(bgFilename[bgColorIndex], UriKind.RelativeOrAbsolute));

            prog.IsVisible = false;
        }

        public void generateFilename()
        {
            // An existing note keeps its name, so saving it replaces the same file and its colour
            // stays fixed; only new or unnamed notes get a fresh name from the current time and
            // colour.
            if ((this.isNew) || (string.IsNullOrEmpty(filename)))
            {
                //autogenerate filename
                //if I save another file then the filename is incorrect because bgcolorIndex is 4 -> we correct it
                this.bgColorIndex = this.bgColorIndex % MAXNOTEBG;
                // The timestamp is fixed-width and ordered from year down to second, so sorting
                // names sorts notes by time, which rescanDirectory relies on; e.g. colour 2 gives
                // "data/TuYa <yyyy-MM-dd HH-mm-ss> 02.ink".
                filename = String.Format("data/TuYa {0:} {1:00}", DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", System.Globalization.DateTimeFormatInfo.InvariantInfo), bgColorIndex);
                filename += FILEEXTENSION;
            }

        }

        /// <summary>
        /// Renders the whole root visual and writes it as a PNG into the screenshots folder, named
        /// by the current time to the second; an existing file of that name is replaced.
        /// </summary>
        public void SceenCapture()
        {
            //http://developer.nokia.com/Community/Wiki/Capture_App_Screenshot_and_Save_to_Isolated_Storage

            //set the capture UI element
            UIElement captureElement = Application.Current.RootVisual;

            if (captureElement != null)
            {
                //take the writable bitmap
                WriteableBitmap bitmap = new WriteableBitmap(captureElement, new TranslateTransform());


                bitmap.Render(captureElement, new TranslateTransform());

                string filename = "screenshots/TuYa " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + FILEEXTENSIONPICTURES;

                //delete the previous file if present.

                if (_isf.FileExists(filename))
                    _isf.DeleteFile(filename);

                // The using block only creates an empty file, so that the OpenFile below with
                // FileMode.Open finds one.
                using (IsolatedStorageFileStream iso = _isf.CreateFile(filename))
                {

                }

                // ToImage converts the bitmap to an ImageTools ExtendedImage, the type the PNG
                // encoder takes.
                ExtendedImage img = bitmap.ToImage();

                PngEncoder pngEncoder = new PngEncoder();

                using (Stream stream = _isf.OpenFile(filename, FileMode.Open, FileAccess.Write))
                {
                    pngEncoder.Encode(img, stream);
                    img.WriteToStream(stream, filename);
                }
            }
        }


        /// <summary>
        /// Returns the bitmap as JPEG bytes at its own pixel size, with orientation 0 and quality
        /// 100.
        /// </summary>
        public byte[] EncodeToJpeg(WriteableBitmap wb)
        {
            // Source: http://www.windowsphonegeek.com/articles/Save-Isolated-Storage-WriteableBitmap-image-as-JPEG-or-PNG
            using (var ms = new System.IO.MemoryStream())
            {
                wb.SaveJpeg(ms, wb.PixelWidth, wb.PixelHeight, 0, 100);

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Captures the root visual with the toolbar buttons hidden. With smallIcon it shrinks the
        /// capture to 15 percent without the paper background and stores a PNG thumbnail beside the
        /// note; otherwise it saves a full-size JPEG to the picture library. Both use
        /// this.filename, which is why PageSave calls it only after generateFilename.
        /// </summary>
        public void saveImage(Boolean smallIcon=true) {

            prog.IsVisible = true;
            UIElement captureElement = Application.Current.RootVisual;


            if (captureElement != null)
            {
                //check if the framework element is of type framework elementm cast it
                FrameworkElement visualElement = captureElement as FrameworkElement;

                if (visualElement != null)
                {

                    try
                    {
                        ScaleTransform myScale = new ScaleTransform();

                        if (smallIcon)
                        {
                            // A factor of 0.15 turns, for example, a visual 480 pixels wide into a
                            // thumbnail 72 pixels wide.
                            myScale.ScaleX = 0.15;
                            myScale.ScaleY = 0.15;
                        }
                        else
                        {
                            myScale.ScaleX = 1;
                            myScale.ScaleY = 1;
                        }


                        // The buttons are collapsed so they stay out of the capture and are shown
                        // again right after the bitmap is taken.
                        this.btnBack.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnForward.Visibility = System.Windows.Visibility.Collapsed;

                        this.btnBGcolorMenu.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnPenMenu.Visibility = System.Windows.Visibility.Collapsed;

                        this.btnNewDeleteMenu.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnNew.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnDelete.Visibility = System.Windows.Visibility.Collapsed;

                        this.btnOthersMenu.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnPin.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnPictureMenu.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnPicture2MediaLibrary.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnReminderMenu.Visibility = System.Windows.Visibility.Collapsed;

                        this.btnExit.Visibility = System.Windows.Visibility.Collapsed;

                        WriteableBitmap bitmap;
                        if (smallIcon)
                        {
                            // Without the background only the ink and pictures end up in the
                            // thumbnail, which showALLFiles and renderTile then paste onto
                            // coloured note paper.
                            this.imgBackground.Visibility = System.Windows.Visibility.Collapsed;
                            //take the writable bitmap
                            bitmap = new WriteableBitmap(captureElement, myScale);
                        }
                        else
                        {
                            //take the writable bitmap
                            bitmap = new WriteableBitmap(captureElement, myScale);
                        }

                        // Only the top-level buttons come back here; the submenu buttons collapsed
                        // above stay hidden.
                        this.btnBack.Visibility = System.Windows.Visibility.Visible;
                        this.btnForward.Visibility = System.Windows.Visibility.Visible;

                        this.btnBGcolorMenu.Visibility = System.Windows.Visibility.Visible;
                        this.btnPenMenu.Visibility = System.Windows.Visibility.Visible;

                        this.btnNewDeleteMenu.Visibility = System.Windows.Visibility.Visible;

                        this.btnOthersMenu.Visibility = System.Windows.Visibility.Visible;
                        this.btnExit.Visibility = System.Windows.Visibility.Visible;
                        this.imgBackground.Visibility = System.Windows.Visibility.Visible;

                        if (smallIcon)
                        {
                            // Any old thumbnail is deleted and an empty file created, so the
                            // OpenFile with FileMode.Open below finds one.
                            if (_isf.FileExists(this.filename + FILEEXTENSIONSMALL))
                            {
                                _isf.DeleteFile(this.filename + FILEEXTENSIONSMALL);
                            }

                            using (IsolatedStorageFileStream iso = _isf.CreateFile(this.filename + FILEEXTENSIONSMALL))
                            {

                            }
                            ExtendedImage img = bitmap.ToImage();

                            PngEncoder pngEncoder = new PngEncoder();

                            using (Stream stream = _isf.OpenFile(this.filename + FILEEXTENSIONSMALL, FileMode.Open, FileAccess.Write))
                            {
                                pngEncoder.Encode(img, stream);
                                img.WriteToStream(stream, this.filename + FILEEXTENSIONSMALL);
                            }
                        }
                        else
                        {
                            var stream = new System.IO.MemoryStream();

                            bitmap.SaveJpeg(stream, bitmap.PixelWidth, bitmap.PixelHeight, 0, 100);
                            // The stream is rewound so SavePicture reads the JPEG from its first
                            // byte.
                            stream.Position = 0;

                            using (MediaLibrary mediaLibrary = new MediaLibrary())
                            {
                                // The note path, including its data/ prefix, becomes the name of
                                // the picture in the library.
                                mediaLibrary.SavePicture(this.filename, stream);
                            }
                        }
                    }
                    catch (Exception E)
                    {
                        System.Console.WriteLine(E.Message);
                    }
                }
            }
            prog.IsVisible = false;
        }

        /// <summary>
        /// Writes the open note only when isDirty is set: names it if needed, serialises strokes
        /// and pictures to XML, refreshes the thumbnail and any pinned tile, and for a new note
        /// rescans so filenames and filenameIt include it. Errors are only logged, and isDirty and
        /// isNew are cleared even then, so a failed save is not tried again on the next call.
        /// </summary>
        public void PageSave() { 
            if (isDirty)
            {
                prog.IsVisible = true;

                generateFilename();

                //Now we save the file....
                try
                {

                    // The old file is deleted and an empty one created; the FileMode.Create stream
                    // below then writes the note into it.
                    if (_isf.FileExists(filename))
                        _isf.DeleteFile(filename);

                    using (IsolatedStorageFileStream iso = _isf.CreateFile(filename))
                    {

                    }

                    // Save to Isolated Storage
                    using (IsolatedStorageFile FolderFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {


                        // First save the strokes
                        StrokeCollection strokes = inkSurface.Strokes;
                        // Then start building the XML string
                        XElement StrokeCollection = new XElement("StrokeCollection");

                        // Build strokes
                        foreach (Stroke stroke in strokes)
                        {
                            // Element names carry XMLVERSION. Each Stroke element holds one
                            // DrawingAttributes block and one block of points, the layout PageLoad
                            // walks.
                            XElement Stroke = new XElement("Stroke" + XMLVERSION);
                            // Build settings
                            XElement StrokeDrawingAttributes = new XElement("Stroke.DrawingAttributes");
                            XElement CanvasDrawingAttributes = new XElement("DrawingAttributes");

                            // XAttribute writes the Color through its ToString, giving
                            // "#AARRGGBB", which PageLoad splits back into four bytes.
                            XAttribute Color = new XAttribute("Color", stroke.DrawingAttributes.Color);
                            XAttribute OutlineColor = new XAttribute("OutlineColor", stroke.DrawingAttributes.OutlineColor);
                            XAttribute Width = new XAttribute("Width", stroke.DrawingAttributes.Width);
                            XAttribute Height = new XAttribute("Height", stroke.DrawingAttributes.Height);

                            CanvasDrawingAttributes.Add(Color, OutlineColor, Width, Height);

                            StrokeDrawingAttributes.Add(CanvasDrawingAttributes);

                            XElement StrokeStylusPoints = new XElement("Stroke.StylusPoints");

                            foreach (StylusPoint sp in stroke.StylusPoints)
                            {
                                // Build stroke stylus points
                                XElement StylusPoint = new XElement("StylusPoint");

                                // XAttribute writes doubles in invariant form, which is why
                                // PageLoad parses them with the invariant culture.
                                XAttribute StrokeStylusPointX = new XAttribute("X", sp.X);
                                XAttribute StrokeStylusPointY = new XAttribute("Y", sp.Y);

                                StylusPoint.Add(StrokeStylusPointX, StrokeStylusPointY);
                                StrokeStylusPoints.Add(StylusPoint);
                            }
                            // Add all settings and points to parent element

                            Stroke.Add(StrokeDrawingAttributes, StrokeStylusPoints);

                            StrokeCollection.Add(Stroke);
                        }

                        // Save pics
                        XElement PictureCollection = new XElement("Pictures" + XMLVERSION);
                        for (int i = 0; i < this.picturesCount; i++)
                        {
                            XElement Picture = new XElement("Image");

                            // Margin, alignment and stretch are written as well, but PageLoad
                            // reads back only Width and Height.
                            XAttribute height = new XAttribute("Height", this.pictures[i].Height);
                            XAttribute width = new XAttribute("Width", this.pictures[i].Width);

                            XAttribute margin = new XAttribute("Margin", this.pictures[i].Margin);
                            XAttribute HorizontalAlignment = new XAttribute("HorizontalAlignment", this.pictures[i].HorizontalAlignment);
                            XAttribute VerticalAlignment = new XAttribute("VerticalAlignment", this.pictures[i].VerticalAlignment);
                            XAttribute Stretch = new XAttribute("Stretch", this.pictures[i].Stretch);



                            Picture.Add(width, height,margin,HorizontalAlignment,VerticalAlignment,Stretch);

                            PictureCollection.Add(Picture);
                        }
                        // The Pictures element is the last child of the root, after all strokes.
                        StrokeCollection.Add(PictureCollection);

                        var decl = new XDeclaration("1.0", "utf-8", "yes");
                        // Create an XDocument object and XML string
                        XDocument NoteXML = new XDocument(decl, StrokeCollection);

                        IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(filename, FileMode.Create, FolderFile);

                        TextWriter writer = new StreamWriter(fileStream);

                        NoteXML.Save(writer);

                        // Dropping the live stroke means later move events stop adding points to a
                        // stroke that has already been written.
                        this._inkStroke = null;

                        writer.Dispose();
                        fileStream.Dispose();

                        // The thumbnail is taken from the live screen, so it shows what is on
                        // display at the moment of saving.
                        saveImage();
                        
                        updateTile();
                        
                        // A new note carries the newest timestamp of its colour, so after the
                        // rescan filenameIt points at it and Back and Forward page from there.
                        if (this.isNew)
                        {
                            rescanDirectory();
                        }
                      
                    }

                }
                catch (Exception e)
                {
                        System.Console.WriteLine(e.Message);
                }
                
                // Clearing the flags makes the next PageSave a no-op until a stroke, undo, redo or
                // picture marks the page dirty again.
                this.draw = false;
                isDirty = false;
                isNew = false;
                
                prog.IsVisible = false;
            }
        }

        /// <summary>
        /// Saves the note, puts a full-size copy into the picture library, then opens the photo
        /// chooser; no Completed handler is attached to this chooser, so a choice made there leaves
        /// the note unchanged.
        /// </summary>
        private void PageSaveToMediaLibrary()
        {
            PageSave();
            saveImage(false); //false-makes ist one-sizer-biggger, True makes it small...

            var PhotoChooserTask = new PhotoChooserTask();
            PhotoChooserTask.Show();
        }

        /// <summary>
        /// Starts an unsaved blank page on the background of the current bgColorIndex; with isDirty
        /// false nothing is written until the first stroke or picture.
        /// </summary>
        public void PageNew() {
            removePictures();

            //Aus Bildschirmausgabe löschen...
            inkSurface.Strokes.Clear();

            imgBackground.Source = new BitmapImage(new Uri(bgFilename[bgColorIndex], UriKind.Relative));

            // A null name makes generateFilename build one at the first save.
            filename = null; //MUST BE GENERATED
            this.draw = false;

            this.isDirty = false;
            isNew = true;


        }

        /// <summary>
        /// Takes every attached picture out of grid and resets the count; the Image objects stay in
        /// the array until overwritten.
        /// </summary>
        public void removePictures()
        {
            for (int i = 0; i < this.picturesCount; i++)
            {
                this.grid.Children.RemoveAt(this.grid.Children.IndexOf(pictures[i]));
            }
            this.picturesCount = 0;
        }
            /// <summary>
            /// Removes the open note's pinned tile and each file whose name starts with the note
            /// path, i.e. the note, its thumbnail and its pictures, then rescans so filename points
            /// at the newest remaining note of the current filter. The caller reloads the page
            /// afterwards.
            /// </summary>
            public void PageDelete()
        {
            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    if (_isf.FileExists(filename))
                    {
                        deleteTile();

                        // The pattern starts with data/, so the search runs in that folder and
                        // matches "….ink", "….ink.small.png" and "….ink.00.png"; the names come
                        // back without the folder, which is added back below.
                        foreach (var FileName in _isf.GetFileNames(filename + "*"))
                        {
                            if (_isf.FileExists(DATAFOLDER + FileName))
                            {
                                _isf.DeleteFile(DATAFOLDER + FileName);
                            }
                            if (_isf.FileExists(LIVETILEFOLDER + FileName))
                            {
                                _isf.DeleteFile(LIVETILEFOLDER + FileName);
                            }
                        }

                        // Pictures are taken off the screen here so the following PageLoad starts
                        // from an empty grid.
                        removePictures();
                        rescanDirectory();
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Lists note files for the current colour filter, sorts them oldest to newest and selects
        /// the newest; with no match it clears filename and marks the page new. filenameItEnd is
        /// left alone.
        /// </summary>
        public void rescanDirectory()
        {
            //  Wenn noch Dateien vorhanden sind dann diese lesen und im aktuellen Verzeichnis weitermachen
            string seachstring;
            // e.g. bgColorIndex 1 searches "data/TuYa ????-??-?? ??-??-?? 01.ink", while MAXNOTEBG
            // lets "??" match every colour.
            if (bgColorIndex < MAXNOTEBG)
            {
                seachstring = DATAFOLDER + "TuYa ????-??-?? ??-??-?? " + String.Format("{0:00}", bgColorIndex) + FILEEXTENSION;
            }
            else
            {
                seachstring = DATAFOLDER + "TuYa ????-??-?? ??-??-?? ??" + FILEEXTENSION;
            }

            filenames = _isf.GetFileNames(seachstring);
            // Every name shares the "TuYa " prefix followed by a fixed-width timestamp, so sorting
            // the names orders the notes by save time.
            Array.Sort(filenames);
            // filenameIt becomes -1 when nothing matched, which the checks below and in Back and
            // Forward test for.
            filenameIt = filenames.Count() - 1;

            if (filenameIt >= 0)
            {
                filename = DATAFOLDER + filenames[filenameIt];
            }
            else
            {
                this.filename = null;
                this.isNew = true;
            }
        }

        //-------------------------------------------------------
        //------------ Pencil-Commands    ------------------------
        //-------------------------------------------------------

        private void inkSurface_MouseMove(object sender, MouseEventArgs e)
        {
            // Each move adds the points gathered since the last event to the live stroke that was
            // put on the surface at touch-down.
            if (PenType == PENTYPE.PEN && _inkStroke != null)
            {
                _inkStroke.StylusPoints.Add(e.StylusDevice.GetStylusPoints(inkSurface));
            }

            // _lastPoint is set only by a touch-down in eraser mode, so erasing starts with a
            // press on the surface.
            if (PenType == PENTYPE.ERASER && _lastPoint != null)
            {
                // Get the new incremental point where touch has reached.
                StylusPointCollection currentPoints =
                   e.StylusDevice.GetStylusPoints(inkSurface);

                // Leave previously drawn point over there while erasing.
                currentPoints.Insert(0, _lastPoint.Value);

                // See if user is touching over any stroke.
                StrokeCollection strokesToBeErased =
                   inkSurface.Strokes.HitTest(currentPoints);

                if (strokesToBeErased.Count > 0)
                {
                    // Erase them, with this new current point.
                    foreach (Stroke stroke in strokesToBeErased)
                    {
                        // The loop runs over the separate collection returned by HitTest, so the
                        // strokes that ProcessPointErase adds and removes on the surface do not
                        // disturb it.
                        ProcessPointErase(stroke, currentPoints);
                    }


                }
                // And remember this latest point for subsequent
                // sampling, as we were supposed to be swiping with stylus
                // while erasing.
                _lastPoint = currentPoints[currentPoints.Count - 1];


            }

        }

        // Start collecting swipe/mouse movement points
        private void inkSurface_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            //Only when no window is selected we can draw 

            if ((!MenuShown) && (!AllFilesShown))
            {




                // Capturing the mouse keeps move and release events coming to the surface even
                // after the finger slides off it.
                inkSurface.CaptureMouse();
                // Any touch on the surface marks the note dirty, eraser touches that hit nothing
                // included.
                isDirty = true;




                if (PenType == PENTYPE.PEN)
                {
                    // The stroke starts with the points of the touch-down event and takes its size
                    // and colour from the indices; e.g. PenWidth 2 with PenColor 0 gives an 8 × 8
                    // blue tip.
                    _inkStroke = new Stroke(e.StylusDevice.GetStylusPoints(inkSurface));
                    //DrawingAttributes 
                    _inkStroke.DrawingAttributes.Width = this.penSizes[this.PenWidth];
                    _inkStroke.DrawingAttributes.Height = this.penSizes[this.PenWidth];
                    _inkStroke.DrawingAttributes.Color = this.penColors[this.PenColor];

                    _inkStroke.DrawingAttributes.OutlineColor = this.penColors[this.PenColor];

                    // Adding it now, before any move event, lets the stroke appear while it is
                    // being drawn.
                    inkSurface.Strokes.Add(_inkStroke);

                }

                if (PenType == PENTYPE.ERASER)
                {
                    // Eraser only gets the first StylusPoint so that we can keep on
                    // erasing while in mouse pressed(down) mode.
                    StylusPointCollection currentPoints =
                       e.StylusDevice.GetStylusPoints(inkSurface);

                    // Remember last point so that before each new point comes, we
                    // can use this one to repeat aquiring new points till user
                    // reaches mouse release state.
                    _lastPoint = currentPoints[currentPoints.Count - 1];



                }
            }
        }

        // Clear it
        private void inkSurface_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // Persist the stroke by adding it to InkPresenter strokes collection.
            // By now user has finalized the stroke and we can assume that after this,
            // this stroke could be relased as a final one.
            _inkStroke = null;
            // Releasing the capture hands touch events back to the rest of the page.
            inkSurface.ReleaseMouseCapture();

            // Once user release mouse, restore initial values for next interaction.
            _erasePoints = null;
            // With _lastPoint null, MouseMove stops erasing until the next press.
            _lastPoint = null;
        }

        // Erases as much as it is finger/mouse swiped
        void ProcessPointErase(Stroke stroke,
                 StylusPointCollection pointErasePoints)
        {
            // There are options other than checking the mathematical representation membership physically.
            // Bounding box conditions will be tested, but  range > 5 percent to hit
            Stroke strokeFront = new Stroke();
            // Splits stroke around the part under pointErasePoints: the first loop peels points
            // off the start while the remainder still touches the eraser, the second does the same
            // from the end, and the touched middle is dropped. E.g. points P0–P9 with only P5
            // touched: the front keeps P0–P4, the rear keeps P6–P9, P5 goes.
            Stroke strokeRear;

            // strokeLocal is a working copy with the same drawing attributes, so hit tests take
            // the stroke's width into account while points are removed from it.
            Stroke strokeLocal = new Stroke();
            strokeLocal.StylusPoints.Add(stroke.StylusPoints);
            strokeLocal.DrawingAttributes = stroke.DrawingAttributes;
            while (true)
            {
                // Gather removed Point to be added afterwards to strokeFront
                StylusPoint stylusPoint = strokeLocal.StylusPoints[0];
                strokeLocal.StylusPoints.RemoveAt(0);
                // Test the hit data in the loop that aquires the BACK part
                if (!strokeLocal.HitTest(pointErasePoints)) break;
                strokeFront.StylusPoints.Add(stylusPoint);
            }

            strokeRear = new Stroke();
            strokeLocal = new Stroke();
            strokeLocal.StylusPoints.Add(stroke.StylusPoints);
            strokeLocal.DrawingAttributes = stroke.DrawingAttributes;
            while (true)
            {
                // Gather removed Point to be added afterwards to strokeRear
                StylusPoint stylusPoint =
                    strokeLocal.StylusPoints[strokeLocal.StylusPoints.Count - 1];
                strokeLocal.StylusPoints.RemoveAt(strokeLocal.StylusPoints.Count - 1);
                // Points go in at index 0 so the rear piece keeps the original order of points.
                if (!strokeLocal.HitTest(pointErasePoints)) break;
                // Test the hit data in the loop that aquires the FRONT part
                strokeRear.StylusPoints.Insert(0, stylusPoint);
            }

            // A piece with fewer than two points is not added back.
            if (strokeFront.StylusPoints.Count > 1)
            {
                strokeFront.DrawingAttributes = stroke.DrawingAttributes;
                inkSurface.Strokes.Add(strokeFront);
            }

            if (strokeRear.StylusPoints.Count > 1)
            {
                strokeRear.DrawingAttributes = stroke.DrawingAttributes;
                inkSurface.Strokes.Add(strokeRear);
            }

            // Remove processed hitTest based stroke because we have two new strokes now
            inkSurface.Strokes.Remove(stroke);
        }


        /// <summary>
        /// Undo moves the last stroke on the surface onto the redo stack. Erasing appends the split
        /// pieces at the end, so undo after an erase takes those pieces off one by one rather than
        /// bringing the erased stroke back.
        /// </summary>
        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            //http://windowsphonegeek.com/tips/Implementing-InkPresenter-part4---Undo-and-Redo-strokes
            if (this.inkSurface.Strokes != null && this.inkSurface.Strokes.Count > 0)
            {
                m_stackRemovedStrokes.Push(this.inkSurface.Strokes.Last<Stroke>());
                this.inkSurface.Strokes.RemoveAt(this.inkSurface.Strokes.Count - 1);
                this.isDirty = true;
            }

        }

        /// <summary>
        /// Redo puts the most recently undone stroke back at the end of the collection and marks
        /// the note dirty.
        /// </summary>
        private void btnRedo_Click(object sender, RoutedEventArgs e)
        {
            if (m_stackRemovedStrokes != null && m_stackRemovedStrokes.Count > 0)
            {
                this.inkSurface.Strokes.Add(m_stackRemovedStrokes.Pop());
                this.isDirty = true;
            }
        }

        // This colors Changes the Color 
        private void selectColor(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The tapped element's Name becomes the value of colour.
            Ellipse newColor = sender as Ellipse;
            colour = newColor.Name;
        }

        //    Find out what finger moved 
        private void FingerMove(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (draw)
            {
                Line l = new Line();

                l.Stroke = new SolidColorBrush(penColors[this.PenColor]);
                l.X1 = this.point.X;
                l.Y1 = this.point.Y;
                l.X2 = this.old_point.X;
                l.Y2 = this.old_point.Y;
                l.StrokeStartLineCap = PenLineCap.Round;
                l.StrokeEndLineCap = PenLineCap.Round;
                l.StrokeThickness = this.penSizes[this.PenWidth];
                l.Opacity = 1;


                old_point = point;

                isDirty = true;


            }
            old_point = point; // seems to make no sense but dont try to remove :)
        }

        private void FingerUp(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            draw = false;
        }

        private void FingerDown(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            old_point = point;
            draw = true;
        }

        /// <summary>
        /// Saves, then quits unless a menu is open; with a menu open the exit button or back key
        /// only saves.
        /// </summary>
        private void exit()
        {
            PageSave();
            //Quit!
            if (this.MenuShown)
            {
                //do nothing we are still waiaing for the menu to be executed 
            }
            else
            {
                App.Quit();
            }
        }
        private void btnExit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            exit();
        }

        /// <summary>
        /// e.Cancel is not set here, so the back key keeps its default behaviour after the save.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            exit();
        }

        /// <summary>
        /// In single-note mode saves and opens the next newer note, staying on the newest at the
        /// end of the list. In grid mode moves the grid six notes older, but only if six steps are
        /// possible: filenameItEnd 8 becomes 2 and 6 becomes 0, while 5 stays 5 because the loop
        /// reaches 0 and sets stop.
        /// </summary>
        private void btnForward_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.MenuShown)
            {
                //do nothing we are still waiaing for the menu to be executed 
            }
            else
            {
                if (!this.AllFilesShown)
                {
                    //save existing file
                    PageSave();


                    // go to next element
                    if (filenameIt >= 0)
                    {
                        // This branch runs only when filenameIt is not -1, i.e. when the filter
                        // matched at least one note.
                        filenameIt++;
                        if (filenameIt > filenames.Count() - 1)
                        {
                            // The index stops at the last, newest note instead of wrapping.
                            filenameIt = filenames.Count() - 1;
                        }
                        filename = DATAFOLDER + filenames[filenameIt];
                        PageLoad();
                    }

                }
                else
                {


                    int filenameItLocal = this.filenameItEnd;
                    Boolean stop = false;
                    for (int i = 0; i < MAXNOTEBUTTON; i++)
                    {
                        if (filenameItLocal != 0)
                        {
                            filenameItLocal--;
                        }
                        else
                        {
                            stop = true;
                        }

                    }
                    // stop is set only when a step is tried at index 0, so a partial page shift
                    // never happens.
                    if (stop == false)
                    {
                        filenameItEnd = filenameItLocal;
                    }
                    showALLFiles();
                }


            }
        }

        /// <summary>
        /// In single-note mode saves and opens the next older note, staying on index 0. In grid
        /// mode moves the grid up to six notes newer, clamped at the last index: with ten notes, 2
        /// becomes 8 and 5 becomes 9.
        /// </summary>
        private void btnBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.MenuShown)
            {
                //do nothing we are still waiaing for the menu to be executed 
            }
            else
            {
                if (!this.AllFilesShown)
                {
                    PageSave();

                    if (filenameIt >= 0)
                    {
                        filenameIt--;
                        if (filenameIt < 0)
                        {
                            // The index stops at the oldest note instead of going negative.
                            filenameIt = 0;
                        }
                        filename = DATAFOLDER + filenames[filenameIt];
                        PageLoad();
                    }

                }
                else
                {
                    //shift back to show 6 files
                    for (int i = 0; i < MAXNOTEBUTTON; i++)
                    {
                        // filenameItEnd climbs one step per pass until it reaches the last index,
                        // then stays there.
                        if (filenameItEnd != filenames.Count() - 1)
                        {
                            filenameItEnd++;
                        }
                    }

                    showALLFiles();
                }
            }

        }

        //-------------------------------------------------------
        //------------ menu Background-Color ---------------------
        //-------------------------------------------------------

        private void updateBgColorButton()
        {
            // The colour menu button takes the image of the chosen colour button, or the
            // all-colours image for MAXNOTEBG.
            if (this.bgColorIndex == 0) { this.btnBGcolorMenu.Source = this.btnBGcolorY.Source; }
            if (this.bgColorIndex == 1) { this.btnBGcolorMenu.Source = this.btnBGcolorB.Source; }
            if (this.bgColorIndex == 2) { this.btnBGcolorMenu.Source = this.btnBGcolorG.Source; }
            if (this.bgColorIndex == 3) { this.btnBGcolorMenu.Source = this.btnBGcolorP.Source; }
            if (this.bgColorIndex >= MAXNOTEBG) { this.btnBGcolorMenu.Source = this.btnBGcolorA.Source; }
        }

        /// <summary>
        /// Opens or closes the five colour choices and sets the shared MenuShown to match.
        /// </summary>
        private void showBgColorMenu()
        {
            this.bgColorMenu = !this.bgColorMenu;
            if (this.bgColorMenu)
            {
                MenuShown = true;
                this.btnBGcolorY.Visibility = System.Windows.Visibility.Visible;
                this.btnBGcolorB.Visibility = System.Windows.Visibility.Visible;
                this.btnBGcolorG.Visibility = System.Windows.Visibility.Visible;
                this.btnBGcolorP.Visibility = System.Windows.Visibility.Visible;
                this.btnBGcolorA.Visibility = System.Windows.Visibility.Visible;

            }
            else
            {
                MenuShown = false;
                this.btnBGcolorY.Visibility = System.Windows.Visibility.Collapsed;
                this.btnBGcolorB.Visibility = System.Windows.Visibility.Collapsed;
                this.btnBGcolorG.Visibility = System.Windows.Visibility.Collapsed;
                this.btnBGcolorP.Visibility = System.Windows.Visibility.Collapsed;
                this.btnBGcolorA.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handles the colour menu button and the five choices, but ignores taps while the pen,
        /// new/delete or others menu is open. A colour choice saves, filters to that colour and
        /// opens its newest note, or a blank page of that colour when it has none; the all-colours
        /// choice opens the grid at the newest note.
        /// </summary>
        private void btnBGcolorSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //what do we do when other menu is selected????
            if ((!this.penMenu) && (!this.newDeleteMenu) && (!this.othersMenu))//if one Menus is already shown then we change only the old one first
            {
                // Saving first matters because rescanDirectory and PageLoad replace filename and
                // the strokes on screen.
                PageSave();

                Image clickedbutton = sender as Image;
                if (clickedbutton.Name == "btnBGcolorY")
                {
                    this.bgColorIndex = 0;
                    this.btnBGcolorMenu.Source = this.btnBGcolorY.Source;
                    //hier rescan Directory !
                    rescanDirectory();
                    // Leaving grid mode before loading makes the ink surface and pictures visible
                    // again.
                    hideALLFiles(); this.AllFilesShown = false; //so wird das bild beim neu laden auch wirklich neu geladen
                    PageLoad();
                }

                if (clickedbutton.Name == "btnBGcolorB")
                {
                    this.bgColorIndex = 1;
                    this.btnBGcolorMenu.Source = this.btnBGcolorB.Source;
                    //hier rescan Directory !
                    rescanDirectory();
                    hideALLFiles(); this.AllFilesShown = false; //so wird das bild beim neu laden auch wirklich neu geladen
                    PageLoad();
                }
                if (clickedbutton.Name == "btnBGcolorG")
                {
                    this.bgColorIndex = 2;
                    this.btnBGcolorMenu.Source = this.btnBGcolorG.Source;
                    //hier rescan Directory !
                    rescanDirectory();
                    hideALLFiles(); this.AllFilesShown = false; //so wird das bild beim neu laden auch wirklich neu geladen
                    PageLoad();
                }
                if (clickedbutton.Name == "btnBGcolorP")
                {
                    this.bgColorIndex = 3;
                    this.btnBGcolorMenu.Source = this.btnBGcolorP.Source;
                    //hier rescan Directory !
                    rescanDirectory();
                    hideALLFiles(); this.AllFilesShown = false; //so wird das bild beim neu laden auch wirklich neu geladen
                    PageLoad();
                }
                if (clickedbutton.Name == "btnBGcolorA")
                {
                    this.bgColorIndex = MAXNOTEBG;
                    this.btnBGcolorMenu.Source = this.btnBGcolorA.Source;
                    //hier rescan Directory !

                    rescanDirectory();
                    // The grid opens at the newest note of all colours in slot 0.
                    this.filenameItEnd = filenames.Count() - 1;

                    this.AllFilesShown = true;
                    showALLFiles();
                }


                this.draw = false;
                // This runs whichever button was tapped: after a choice it closes the open menu,
                // on the menu button it opens or closes it.
                showBgColorMenu();
                updateBgColorButton();
                updatePenButton();
            }
        }


        //-------------------------------------------------------
        //------------ menu Background-Change --------------------
        //-------------------------------------------------------

        private void hideAllMenus()
        {
            // Collapses most menu buttons and clears MenuShown without changing the individual
            // menu flags.
            this.btnBGcolorY.Visibility = System.Windows.Visibility.Collapsed;
            this.btnBGcolorB.Visibility = System.Windows.Visibility.Collapsed;
            this.btnBGcolorG.Visibility = System.Windows.Visibility.Collapsed;
            this.btnBGcolorP.Visibility = System.Windows.Visibility.Collapsed;

            this.btnPen.Visibility = System.Windows.Visibility.Collapsed;
            this.btnEraser.Visibility = System.Windows.Visibility.Collapsed;

            this.btnPenColorMenu.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenSizeMenu.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenSizeMenu0.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenSizeMenu1.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenSizeMenu2.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenSizeMenu3.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenSizeMenu4.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenSizeMenu5.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenSizeMenu6.Visibility = System.Windows.Visibility.Collapsed;

            this.btnPenColorMenu.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenColorMenu0.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenColorMenu1.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenColorMenu2.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenColorMenu3.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenColorMenu4.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenColorMenu5.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPenColorMenu6.Visibility = System.Windows.Visibility.Collapsed;

            this.btnNewDeleteMenu.Visibility = System.Windows.Visibility.Collapsed;
            this.btnNew.Visibility = System.Windows.Visibility.Collapsed;
            this.btnDelete.Visibility = System.Windows.Visibility.Collapsed;

            this.btnOthersMenu.Visibility = System.Windows.Visibility.Collapsed;
            this.btnPin.Visibility = System.Windows.Visibility.Collapsed;
            this.btnReminderMenu.Visibility = System.Windows.Visibility.Collapsed;
            MenuShown = false;
        }

        private void updatePenButton()
        {

            // Both icons start from the same base image loaded from the app's resources.
            WriteableBitmap bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
            WriteableBitmap resourceFile = new WriteableBitmap(0, 0).FromResource(@"images/pen.png");

            // The pen icon's bar is centred on y = 42 in the current colour and width; e.g. width
            // 8 covers y 38 to 46 between x 16 and 50. Integer halving rounds down, so width 1
            // gives y 42 to 42.
            bitmap.FillRectangle(16, 42 - penSizes[this.PenWidth] / 2, 50, 42 + penSizes[this.PenWidth] / 2, penColors[this.PenColor]);
            Rect sourceRect = new Rect(0, 0, resourceFile.PixelWidth, resourceFile.PixelHeight);
            // The pen image is alpha-blended over the bar, shifted 4 pixels left.
            bitmap.Blit(new Point(-4, 0), resourceFile, sourceRect, Colors.White, WriteableBitmapExtensions.BlendMode.Alpha);
            bitmap.Invalidate();

            this.btnPen.Source = bitmap;

            bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
            resourceFile = new WriteableBitmap(0, 0).FromResource(@"images/eraser.png");

            // The eraser image is alpha-blended onto a fresh base, shifted 4 pixels right.
            bitmap.Blit(new Point(4, 0), resourceFile, sourceRect, Colors.White, WriteableBitmapExtensions.BlendMode.Alpha);
            bitmap.Invalidate();

            this.btnEraser.Source = bitmap;

            // The pen menu button shows whichever tool is active.
            if (PenType == PENTYPE.PEN) { this.btnPenMenu.Source = this.btnPen.Source; }
            if (PenType == PENTYPE.ERASER) { this.btnPenMenu.Source = this.btnEraser.Source; }



        }

        /// <summary>
        /// Opens or closes the pen and eraser choices together with the size and colour openers,
        /// and sets MenuShown to match; size or colour submenus that are open are not closed here.
        /// </summary>
        private void showPenMenu()
        {

            this.penMenu = !this.penMenu;
            if (this.penMenu)
            {
                MenuShown = true;
                this.btnPen.Visibility = System.Windows.Visibility.Visible;
                this.btnEraser.Visibility = System.Windows.Visibility.Visible;
                this.btnPenColorMenu.Visibility = System.Windows.Visibility.Visible;
                this.btnPenSizeMenu.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                MenuShown = false;
                this.btnPen.Visibility = System.Windows.Visibility.Collapsed;
                this.btnEraser.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenColorMenu.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenSizeMenu.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Tool choice is ignored while another menu, a pen submenu or the grid is open. A choice
        /// saves, sets PenType, closes the pen menu and redraws the icons; the pen menu button only
        /// opens or closes the menu.
        /// </summary>
        private void btnPenSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //what do we do when other menu is selected????
            if ((!this.bgColorMenu) && (!this.newDeleteMenu) && (!this.othersMenu) && (!this.penSizeMenu) && (!this.penColorMenu) && (!this.AllFilesShown))//if one Menus is already shown then we change only the old one first
            {
                PageSave();

                Image clickedbutton = sender as Image;

                if (clickedbutton.Name == "btnPen")
                {
                    this.PenType = PENTYPE.PEN;
                }
                if (clickedbutton.Name == "btnEraser")
                {
                    this.PenType = PENTYPE.ERASER;
                }

                showPenMenu();
                updatePenButton();
            }
        }

        /// <summary>
        /// When opening, redraws the seven size swatches in the current pen colour so they preview
        /// the real stroke: bars centred on y = 36, e.g. size 24 spans y 24 to 48 and size 1 a
        /// single row.
        /// </summary>
        private void showPenSizeMenu()
        {
            this.penSizeMenu = !this.penSizeMenu;
            if (this.penSizeMenu)
            {
                Color color = this.penColors[this.PenColor];
                if (PenType == PENTYPE.PEN) { color = this.penColors[this.PenColor]; }

                WriteableBitmap bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 36 - penSizes[0] / 2, 50, 36 + penSizes[0] / 2, color);
                bitmap.Invalidate();
                this.btnPenSizeMenu0.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 36 - penSizes[1] / 2, 50, 36 + penSizes[1] / 2, color);
                bitmap.Invalidate();
                this.btnPenSizeMenu1.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 36 - penSizes[2] / 2, 50, 36 + penSizes[2] / 2, color);
                bitmap.Invalidate();
                this.btnPenSizeMenu2.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 36 - penSizes[3] / 2, 50, 36 + penSizes[3] / 2, color);
                bitmap.Invalidate();
                this.btnPenSizeMenu3.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 36 - penSizes[4] / 2, 50, 36 + penSizes[4] / 2, color);
                bitmap.Invalidate();
                this.btnPenSizeMenu4.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 36 - penSizes[5] / 2, 50, 36 + penSizes[5] / 2, color);
                bitmap.Invalidate();
                this.btnPenSizeMenu5.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 36 - penSizes[6] / 2, 50, 36 + penSizes[6] / 2, color);
                bitmap.Invalidate();
                this.btnPenSizeMenu6.Source = bitmap;



                this.btnPenSizeMenu0.Visibility = System.Windows.Visibility.Visible;
                this.btnPenSizeMenu1.Visibility = System.Windows.Visibility.Visible;
                this.btnPenSizeMenu2.Visibility = System.Windows.Visibility.Visible;
                this.btnPenSizeMenu3.Visibility = System.Windows.Visibility.Visible;
                this.btnPenSizeMenu4.Visibility = System.Windows.Visibility.Visible;
                this.btnPenSizeMenu5.Visibility = System.Windows.Visibility.Visible;
                this.btnPenSizeMenu6.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.btnPenSizeMenu0.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenSizeMenu1.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenSizeMenu2.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenSizeMenu3.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenSizeMenu4.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenSizeMenu5.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenSizeMenu6.Visibility = System.Windows.Visibility.Collapsed;

            }
        }

        /// <summary>
        /// The size submenu opens only while the colour submenu is closed, so at most one of the
        /// two shows at a time.
        /// </summary>
        private void btnPenSizeMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.penColorMenu)
            {
                showPenSizeMenu();
            }
        }

        /// <summary>
        /// Picks a width index from the button's name, then closes the size submenu and the pen
        /// menu; the PageSave before it writes a dirty note before the setting changes.
        /// </summary>
        private void btnPenSizeSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            //if color clicked->colorMenu off
            PageSave();
            Image clickedbutton = sender as Image;
            if (clickedbutton.Name == "btnPenSizeMenu0")
            {
                this.penSizeSelection = 0;
            }
            if (clickedbutton.Name == "btnPenSizeMenu1")
            {
                this.penSizeSelection = 1;
            }
            if (clickedbutton.Name == "btnPenSizeMenu2")
            {
                this.penSizeSelection = 2;
            }
            if (clickedbutton.Name == "btnPenSizeMenu3")
            {
                this.penSizeSelection = 3;
            }
            if (clickedbutton.Name == "btnPenSizeMenu4")
            {
                this.penSizeSelection = 4;
            }
            if (clickedbutton.Name == "btnPenSizeMenu5")
            {
                this.penSizeSelection = 5;
            }
            if (clickedbutton.Name == "btnPenSizeMenu6")
            {
                this.penSizeSelection = 6;
            }
            if (clickedbutton.Name == "btnPenSizeMenu7")
            {
                this.penSizeSelection = 7;
            }

            // PenWidth takes the index, and penSizes turns it into pixels when the next stroke
            // starts.
            this.PenWidth = this.penSizeSelection;
            this.draw = false;

            updatePenButton();
            showPenSizeMenu();
            showPenMenu();
        }


        /// <summary>
        /// When opening, fills each of the seven swatches with its pen colour in the rectangle from
        /// x 16 to 50 and y 20 to 40, then shows them.
        /// </summary>
        private void showPenColorMenu()
        {
            this.penColorMenu = !this.penColorMenu;
            if (this.penColorMenu)
            {
                WriteableBitmap bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 20, 50, 40, penColors[0]);
                bitmap.Invalidate();
                this.btnPenColorMenu0.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 20, 50, 40, penColors[1]);
                bitmap.Invalidate();
                this.btnPenColorMenu1.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 20, 50, 40, penColors[2]);
                bitmap.Invalidate();
                this.btnPenColorMenu2.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 20, 50, 40, penColors[3]);
                bitmap.Invalidate();
                this.btnPenColorMenu3.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 20, 50, 40, penColors[4]);
                bitmap.Invalidate();
                this.btnPenColorMenu4.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 20, 50, 40, penColors[5]);
                bitmap.Invalidate();
                this.btnPenColorMenu5.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/base64x64.png");
                bitmap.FillRectangle(16, 20, 50, 40, penColors[6]);
                bitmap.Invalidate();
                this.btnPenColorMenu6.Source = bitmap;

                this.btnPenColorMenu0.Visibility = System.Windows.Visibility.Visible;
                this.btnPenColorMenu1.Visibility = System.Windows.Visibility.Visible;
                this.btnPenColorMenu2.Visibility = System.Windows.Visibility.Visible;
                this.btnPenColorMenu3.Visibility = System.Windows.Visibility.Visible;
                this.btnPenColorMenu4.Visibility = System.Windows.Visibility.Visible;
                this.btnPenColorMenu5.Visibility = System.Windows.Visibility.Visible;
                this.btnPenColorMenu6.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.btnPenColorMenu0.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenColorMenu1.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenColorMenu2.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenColorMenu3.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenColorMenu4.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenColorMenu5.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPenColorMenu6.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void btnPenColorMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The colour submenu opens only while the size submenu is closed.
            if (!this.penSizeMenu)
            {
                showPenColorMenu();
            }
        }

        /// <summary>
        /// Picks a colour index from the button's name, then closes the colour submenu and the pen
        /// menu and redraws the pen icon in the new colour.
        /// </summary>
        private void btnPenColorSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            //if color clicked->colorMenu off
            PageSave();

            Image clickedbutton = sender as Image;
            if (clickedbutton.Name == "btnPenColorMenu0")
            {
                this.penColorSelection = 0;
            }
            if (clickedbutton.Name == "btnPenColorMenu1")
            {
                this.penColorSelection = 1;
            }
            if (clickedbutton.Name == "btnPenColorMenu2")
            {
                this.penColorSelection = 2;
            }
            if (clickedbutton.Name == "btnPenColorMenu3")
            {
                this.penColorSelection = 3;
            }
            if (clickedbutton.Name == "btnPenColorMenu4")
            {
                this.penColorSelection = 4;
            }
            if (clickedbutton.Name == "btnPenColorMenu5")
            {
                this.penColorSelection = 5;
            }
            if (clickedbutton.Name == "btnPenColorMenu6")
            {
                this.penColorSelection = 6;
            }
            if (clickedbutton.Name == "btnPenColorMenu7")
            {
                this.penColorSelection = 7;
            }
            this.PenColor = this.penColorSelection;
            this.draw = false;

            updatePenButton();
            showPenColorMenu();
            showPenMenu();
        }


        //-------------------------------------------------------
        //------------ menu Files  ------------------------------
        //-------------------------------------------------------


        private void hideALLFiles()
        {
            // Leaves grid mode on screen: hides the six note buttons and shows the ink surface and
            // pictures again; AllFilesShown is left for the caller to clear.
            this.btnNote0.Visibility = System.Windows.Visibility.Collapsed;
            this.btnNote1.Visibility = System.Windows.Visibility.Collapsed;
            this.btnNote2.Visibility = System.Windows.Visibility.Collapsed;
            this.btnNote3.Visibility = System.Windows.Visibility.Collapsed;
            this.btnNote4.Visibility = System.Windows.Visibility.Collapsed;
            this.btnNote5.Visibility = System.Windows.Visibility.Collapsed;
            this.inkSurface.Visibility = System.Windows.Visibility.Visible;
            for (int i = 0; i < this.picturesCount; i++)
            {
                this.pictures[i].Visibility = System.Windows.Visibility.Visible;
            }

        }

        /// <summary>
        /// Replaces the page with up to six note thumbnails, from filenameItEnd toward older notes.
        /// E.g. filenameItEnd 2 fills slots 0–2 with notes 2, 1 and 0; the step at index 0 sets
        /// stop, so slots 3–5 are collapsed.
        /// </summary>
        private void showALLFiles()
        {
            try
            {
                // The background follows bgColorIndex, which is MAXNOTEBG whenever the grid is
                // opened from the colour menu.
                imgBackground.Source = new BitmapImage(new Uri(bgFilename[bgColorIndex], UriKind.RelativeOrAbsolute));
                hideALLFiles();
                this.inkSurface.Visibility = System.Windows.Visibility.Collapsed;
                for (int i = 0; i < this.picturesCount; i++)
                {
                    this.pictures[i].Visibility = System.Windows.Visibility.Collapsed;
                }

                // With no notes, all six slots stay collapsed from hideALLFiles and only the
                // background shows.
                if (filenames.Count() > 0)
                {

                    // go back to the filenameItEnd
                    int filenameItLocal = this.filenameItEnd;
                    Boolean stop = false;

                    System.Windows.Visibility visible;
                    WriteableBitmap bitmap = new WriteableBitmap(0, 0);
                    WriteableBitmap resourceFile = new WriteableBitmap(0, 0);

                    for (int i = 0; i < MAXNOTEBUTTON; i++)
                    {
                        if (stop == false)
                        {


                            // Each thumbnail is built from the note's own name: its colour digit
                            // picks paper and rotation, its stored thumbnail is pasted on top, and
                            // the last digit of its seconds picks the pin.
                            string temporaryFilename = filenames[filenameItLocal];

                            //take save bgColorIndex for each note
                            int bgColorIndexLocal = System.Convert.ToInt32(temporaryFilename.Substring(temporaryFilename.Count() - 5, 1)) % MAXNOTEBG;

                            //Create Note background
                            bitmap = new WriteableBitmap(0, 0).FromResource(@"images/colorNoteBase.png");

                            //fill in notes colour
                            WriteableBitmap resourceFilecolorNote = new WriteableBitmap(0, 0).FromResource(colorNote[bgColorIndexLocal]);
                            Rect sourceRect = new Rect(0, 0, resourceFilecolorNote.PixelWidth, resourceFilecolorNote.PixelHeight);
                            // BlendMode.None copies the paper pixels over the base as they are.
                            bitmap.Blit(new Point(0, 10), resourceFilecolorNote, sourceRect, Colors.White, WriteableBitmapExtensions.BlendMode.None);

                            //fill in filename picture
                            if (_isf.FileExists(DATAFOLDER + filenames[filenameItLocal] + FILEEXTENSIONSMALL))
                            {
                                using (var stream = _isf.OpenFile(DATAFOLDER + filenames[filenameItLocal] + FILEEXTENSIONSMALL, FileMode.Open, FileAccess.Read))
                                {
                                    resourceFile.SetSource(stream);
                                }

                                // Turning the drawing by the paper's angle makes it follow the
                                // tilt of the coloured paper.
                                resourceFile = resourceFile.RotateFree(colorNoteRotataAngle[bgColorIndexLocal]);


                                sourceRect = new Rect(0, 0, resourceFile.PixelWidth, resourceFilecolorNote.PixelHeight);
                                bitmap.Blit(new Point(43, 30), resourceFile, sourceRect, Colors.White, WriteableBitmapExtensions.BlendMode.None);
                            }

                            //fill in pin-pin-pixel (without rotation because we only do 90Degree rotation of whole Image)
                            WriteableBitmap resourcePinFile = new WriteableBitmap(0, 0).FromResource(colorPin[System.Convert.ToInt32(temporaryFilename.Substring(temporaryFilename.Count() - 4 - 4, 1)) % MAXNOTEBG]);
                            sourceRect = new Rect(0, 0, resourcePinFile.PixelWidth, resourcePinFile.PixelHeight);
                            bitmap.Blit(new Point(57, -18), resourcePinFile, sourceRect, Colors.White, WriteableBitmapExtensions.BlendMode.None);

                            bitmap.Invalidate();
                            visible = System.Windows.Visibility.Visible;

                        }
                        else
                        {
                            visible = System.Windows.Visibility.Collapsed;
                        }

                        // While stop is false, slot i shows file index filenameItEnd − i;
                        // btnNoteSelect relies on this mapping to turn a slot back into a file.
                        if (i == 0)
                        {
                            this.btnNote0.Source = bitmap;
                            this.btnNote0.Visibility = visible;
                        }
                        if (i == 1)
                        {
                            this.btnNote1.Source = bitmap;
                            this.btnNote1.Visibility = visible;
                        }
                        if (i == 2)
                        {
                            this.btnNote2.Source = bitmap;
                            this.btnNote2.Visibility = visible;
                        }
                        if (i == 3)
                        {
                            this.btnNote3.Source = bitmap;
                            this.btnNote3.Visibility = visible;
                        }
                        if (i == 4)
                        {
                            this.btnNote4.Source = bitmap;
                            this.btnNote4.Visibility = visible;
                        }
                        if (i == 5)
                        {
                            this.btnNote5.Source = bitmap;
                            this.btnNote5.Visibility = visible;
                        }


                        // The local index stops at 0, and the pass that would go below it sets
                        // stop so later slots are hidden.
                        if (filenameItLocal > 0)
                        {
                            filenameItLocal--;
                        }
                        else
                        {
                            if (stop == false)
                            {
                                stop = true;
                            }
                        }
                    }
                }

                // Set only when building every slot succeeded; an exception leaves the flag as it
                // was.
                this.AllFilesShown = true;
            }
            catch (Exception E)
            {
                System.Console.WriteLine(E.Message);
            }

        }

        /// <summary>
        /// Opens the note in the tapped slot, which is filenames[filenameItEnd − k] for slot k,
        /// then finds its index by searching from the end so Back and Forward continue from it.
        /// Taps are ignored unless the grid is showing and the colour menu is closed.
        /// </summary>
        private void btnNoteSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //what do we do when other menu is selected????
            if ((!this.bgColorMenu) && (this.AllFilesShown))//if one Menus is already shown then we change only the old one first
            {


                this.hideALLFiles();
                Image clickedbutton = sender as Image;
                if (clickedbutton.Name == "btnNote0") { filename = DATAFOLDER + filenames[filenameItEnd]; }
                if (clickedbutton.Name == "btnNote1") { filename = DATAFOLDER + filenames[filenameItEnd - 1]; }
                if (clickedbutton.Name == "btnNote2") { filename = DATAFOLDER + filenames[filenameItEnd - 2]; }
                if (clickedbutton.Name == "btnNote3") { filename = DATAFOLDER + filenames[filenameItEnd - 3]; }
                if (clickedbutton.Name == "btnNote4") { filename = DATAFOLDER + filenames[filenameItEnd - 4]; }
                if (clickedbutton.Name == "btnNote5") { filename = DATAFOLDER + filenames[filenameItEnd - 5]; }
                //go back to real filenameIt
                filenameIt = filenames.Count();
                // The pre-decrement starts the search at the last index and stops at the matching
                // entry.
                while ((--filenameIt) != -1)
                {
                    if (filename == DATAFOLDER + filenames[filenameIt])
                    {
                        break;
                    }
                }

                filename = DATAFOLDER + filenames[filenameIt];
                this.PageLoad();

                // Cleared after loading so the page is in single-note mode; bgColorIndex stays at
                // MAXNOTEBG, so paging walks notes of every colour.
                this.AllFilesShown = false;

            }
        }

        //-------------------------------------------------------
        //------------ menu new,delete --------------------------
        //-------------------------------------------------------

        private void showNewDeleteMenu()
        {
            // Opens or closes the new and delete buttons and sets MenuShown to match.
            this.newDeleteMenu = !this.newDeleteMenu;
            if (this.newDeleteMenu)
            {
                MenuShown = true;
                this.btnNew.Visibility = System.Windows.Visibility.Visible;
                this.btnDelete.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                MenuShown = false;
                this.btnNew.Visibility = System.Windows.Visibility.Collapsed;
                this.btnDelete.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Ignored while the colour, pen or others menu or the grid is open. New starts a blank
        /// page in the open note's colour; Delete removes the open note and shows the newest
        /// remaining one of the filter.
        /// </summary>
        private void btnNewDeleteSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            //what do we do when other menu is selected????
            if ((!this.bgColorMenu) && (!this.penMenu) && (!this.othersMenu) && (!this.AllFilesShown))//if one Menus is already shown then we change only the old one first
            {
                PageSave();

                Image clickedbutton = sender as Image;

                //if erased then new page with bgColorIndex of erase page
                if (clickedbutton.Name == "btnNew")
                {

                    PageSave();

                    //goes to last file from filenamelistindex so the newbgcolorindex is new...
                    if (!string.IsNullOrEmpty(filename))
                    {
                        // The new page takes the colour of the note that was open, e.g. "…ss
                        // 03.ink" gives index 3; this also turns the all-colours index into a real
                        // colour before PageNew looks up its background.
                        bgColorIndex = System.Convert.ToInt32(filename.Substring(filename.Count() - 5, 1)) % MAXNOTEBG;
                    }
                    //we take the bgColorIndex from the filename

                    updateBgColorButton();

                    PageNew();
                }

                if (clickedbutton.Name == "btnDelete")
                {
                    // PageDelete rescans, so PageLoad then opens the newest remaining note of the
                    // filter, or a blank page when none is left.
                    PageDelete();
                    PageLoad();
                }
                this.draw = false;
                // The menu was open for a choice to be tapped, so toggling it here closes it; on
                // the menu button it opens or closes it.
                this.showNewDeleteMenu();
            }
        }

        //-------------------------------------------------------
        //------------ menu Others ------------------------------
        //-------------------------------------------------------
        private void showOthersMenu()
        {
            // Opens or closes the pin, picture, library and reminder buttons and sets MenuShown to
            // match.
            this.othersMenu = !this.othersMenu;
            if (this.othersMenu)
            {
                MenuShown = true;
                this.btnPin.Visibility = System.Windows.Visibility.Visible;
                this.btnPictureMenu.Visibility = System.Windows.Visibility.Visible;
                this.btnPicture2MediaLibrary.Visibility = System.Windows.Visibility.Visible;
                this.btnReminderMenu.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                MenuShown = false;
                this.btnPin.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPictureMenu.Visibility = System.Windows.Visibility.Collapsed;
                this.btnPicture2MediaLibrary.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReminderMenu.Visibility = System.Windows.Visibility.Collapsed;
            }
        }



        /// <summary>
        /// Ignored while the colour, pen, new/delete or reminder menu or the grid is open. Each
        /// choice saves first, then pins or unpins, attaches a photo or exports to the picture
        /// library; the others menu button only opens or closes the menu.
        /// </summary>
        private void btnOthersSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //what do we do when other menu is selected????
            if ((!this.bgColorMenu) && (!this.penMenu) && (!this.newDeleteMenu) && (!this.reminderMenu) && (!this.AllFilesShown))//if one Menus is already shown then we change only the old one first
            {
                PageSave();

                Image clickedbutton = sender as Image;
                if (clickedbutton.Name == "btnPin")
                {
                    PageSave();
                    //pinned already?
                    var tile = ShellTile.ActiveTiles.FirstOrDefault(activeTile => activeTile.NavigationUri.ToString().Contains("/MainPage.xaml?filename=" + filename));

                    // The pin button toggles: a tile whose link contains this note's path is
                    // removed, otherwise a new one is created.
                    if (tile != null)
                    {
                        tile.Delete();
                    }
                    else
                    {
                        addTile();
                    }
                }

                if (clickedbutton.Name == "btnPictureMenu")
                {
                    PhotoChooserTask photoChooserTask;
                    photoChooserTask = new PhotoChooserTask();
                    // PhotoChooserCompleted attaches the chosen photo to the note once the chooser
                    // returns.
                    photoChooserTask.Completed += new EventHandler<PhotoResult>(PhotoChooserCompleted);
                    photoChooserTask.Show();
                }
                if (clickedbutton.Name == "btnPicture2MediaLibrary")
                {
                    PageSaveToMediaLibrary();
                }

                this.draw = false;
                showOthersMenu();
            }
        }

        /// <summary>
        /// When opening, draws ten icons with labels from reminderTimes: the first seven show hours
        /// and minutes on a clock, the last three whole days on a calendar.
        /// </summary>
        private void showReminderMenu()
        {
            this.reminderMenu = !this.reminderMenu;
            if (this.reminderMenu)
            {
                WriteableBitmap bitmap;
                TextBlock localTextBlock = new TextBlock();
                localTextBlock.FontSize = 20;
                localTextBlock.Foreground = new SolidColorBrush(Colors.White);
                TranslateTransform myTranslation = new TranslateTransform();
                myTranslation.X = 8;

                TimeSpan t;
                

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/clockAlarm64x64.png");
                // The clock labels sit 8 pixels from the left and 31 pixels above the icon's
                // bottom edge.
                myTranslation.Y = bitmap.PixelHeight - 31;
                t = TimeSpan.FromMinutes(reminderTimes[0]);
                // Turning the span into a DateTime prints it as a time of day: 120 minutes gives
                // "+2:00" and 480 gives "+8:00"; the "+" is printed as it stands.
                localTextBlock.Text = new DateTime(t.Ticks).ToString("+H:mm");
                bitmap.Render(localTextBlock, myTranslation);
                bitmap.Invalidate();
                this.btnReminderMenu00.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/clockAlarm64x64.png");
                t = TimeSpan.FromMinutes(reminderTimes[1]);
                localTextBlock.Text = new DateTime(t.Ticks).ToString("+H:mm");
                bitmap.Render(localTextBlock, myTranslation);
                bitmap.Invalidate();
                this.btnReminderMenu01.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/clockAlarm64x64.png");
                t = TimeSpan.FromMinutes(reminderTimes[2]);
                localTextBlock.Text = new DateTime(t.Ticks).ToString("+H:mm");
                bitmap.Render(localTextBlock, myTranslation);
                bitmap.Invalidate();
                this.btnReminderMenu02.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/clockAlarm64x64.png");
                t = TimeSpan.FromMinutes(reminderTimes[3]);
                localTextBlock.Text = new DateTime(t.Ticks).ToString("+H:mm");
                bitmap.Render(localTextBlock, myTranslation);
                bitmap.Invalidate();
                this.btnReminderMenu03.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/clockAlarm64x64.png");
                t = TimeSpan.FromMinutes(reminderTimes[4]);
                localTextBlock.Text = new DateTime(t.Ticks).ToString("+H:mm");
                bitmap.Render(localTextBlock, myTranslation);
                bitmap.Invalidate();
                this.btnReminderMenu04.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/clockAlarm64x64.png");
                t = TimeSpan.FromMinutes(reminderTimes[5]);
                localTextBlock.Text = new DateTime(t.Ticks).ToString("+H:mm");
                bitmap.Render(localTextBlock, myTranslation);
                bitmap.Invalidate();
                this.btnReminderMenu05.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/clockAlarm64x64.png");
                t = TimeSpan.FromMinutes(reminderTimes[6]);
                localTextBlock.Text = new DateTime(t.Ticks).ToString("+H:mm");
                bitmap.Render(localTextBlock, myTranslation);
                bitmap.Invalidate();
                this.btnReminderMenu06.Source = bitmap;

                // The calendar labels sit further right and lower, measured from the height of the
                // last clock icon.
                myTranslation.X = 18;
                myTranslation.Y = bitmap.PixelHeight - 28;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/CalendarAlarm64x64.png");
                t = TimeSpan.FromMinutes(reminderTimes[7]);
                // Only the whole days are printed: 1440 minutes gives "+1", 2880 gives "+2" and
                // 10080 gives "+7".
                localTextBlock.Text = t.Days.ToString("+0");
                bitmap.Render(localTextBlock, myTranslation);
                bitmap.Invalidate();
                this.btnReminderMenu07.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/CalendarAlarm64x64.png");
                t = TimeSpan.FromMinutes(reminderTimes[8]);
                localTextBlock.Text = t.Days.ToString("+0");
                bitmap.Render(localTextBlock, myTranslation);
                bitmap.Invalidate();
                this.btnReminderMenu08.Source = bitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/CalendarAlarm64x64.png");
                t = TimeSpan.FromMinutes(reminderTimes[9]);
                localTextBlock.Text = t.Days.ToString("+0");
                bitmap.Render(localTextBlock, myTranslation);
                bitmap.Invalidate();
                this.btnReminderMenu09.Source = bitmap;


                this.btnReminderMenu00.Visibility = System.Windows.Visibility.Visible;
                this.btnReminderMenu01.Visibility = System.Windows.Visibility.Visible;
                this.btnReminderMenu02.Visibility = System.Windows.Visibility.Visible;
                this.btnReminderMenu03.Visibility = System.Windows.Visibility.Visible;
                this.btnReminderMenu04.Visibility = System.Windows.Visibility.Visible;
                this.btnReminderMenu05.Visibility = System.Windows.Visibility.Visible;
                this.btnReminderMenu06.Visibility = System.Windows.Visibility.Visible;
                this.btnReminderMenu07.Visibility = System.Windows.Visibility.Visible;
                this.btnReminderMenu08.Visibility = System.Windows.Visibility.Visible;
                this.btnReminderMenu09.Visibility = System.Windows.Visibility.Visible;


            }
            else
            {
                this.btnReminderMenu00.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReminderMenu01.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReminderMenu02.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReminderMenu03.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReminderMenu04.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReminderMenu05.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReminderMenu06.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReminderMenu07.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReminderMenu08.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReminderMenu09.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void btnReminderMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            showReminderMenu();
        }

        /// <summary>
        /// Saves first, which also names a dirty unsaved note, so the reminder points to a stored
        /// file; then schedules it and closes both the reminder menu and the others menu.
        /// </summary>
        private void btnReminderMenuSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //if color clicked->colorMenu off
            PageSave();
            Image clickedbutton = sender as Image;
            if (clickedbutton.Name == "btnReminderMenu00")
            {
                this.reminderSelection = 0;
                addReminder();
            }
            if (clickedbutton.Name == "btnReminderMenu01")
            {
                this.reminderSelection = 1;
                addReminder();
            }
            if (clickedbutton.Name == "btnReminderMenu02")
            {
                this.reminderSelection = 2;
                addReminder();
            }
            if (clickedbutton.Name == "btnReminderMenu03")
            {
                this.reminderSelection = 3;
                addReminder();
            }
            if (clickedbutton.Name == "btnReminderMenu04")
            {
                this.reminderSelection = 4;
                addReminder();
            }
            if (clickedbutton.Name == "btnReminderMenu05")
            {
                this.reminderSelection = 5;
                addReminder();
            }
            if (clickedbutton.Name == "btnReminderMenu06")
            {
                this.reminderSelection = 6;
                addReminder();
            }
            if (clickedbutton.Name == "btnReminderMenu07")
            {
                this.reminderSelection = 7;
                addReminder();
            }
            if (clickedbutton.Name == "btnReminderMenu08")
            {
                this.reminderSelection = 8;
                addReminder();
            }
            if (clickedbutton.Name == "btnReminderMenu09")
            {
                this.reminderSelection = 9;
                addReminder();
            }
            if (clickedbutton.Name == "btnReminderMenu10")
            {
                this.reminderSelection = 10;
                addReminder();
            }

            this.draw = false;
            showReminderMenu();
            showOthersMenu();
        }

        /// <summary>
        /// Schedules a one-off reminder that reopens this page with param1 set to the note path.
        /// The reminder's name is that path, so adding a second reminder for the same note while
        /// the first is still scheduled makes Add throw, and the error is only logged.
        /// </summary>
        private void addReminder()
        {
            RecurrenceInterval ReminderRepeat = RecurrenceInterval.None;
            string ReminderParameter = "?param1=" + filename;

            Uri ReminderUri = new Uri("/MainPage.xaml" + ReminderParameter, UriKind.Relative);

            DateTime ReminderNow;
            DateTime ReminderPlus;
            DateTime ReminderPlusPast;

            Reminder reminder;

            // e.g. reminderSelection 2 adds 30 minutes to the current time.
            ReminderNow = DateTime.Now.AddMinutes(this.reminderTimes[this.reminderSelection]);
            // Date plus TimeOfDay gives the same moment back, so the start and expiry times are
            // equal.
            ReminderPlus = ReminderNow.Date + ReminderNow.TimeOfDay;
            ReminderPlusPast = ReminderNow.Date + ReminderNow.TimeOfDay;

            try
            {
                reminder = new Reminder(filename);
                reminder.Title = "TuYa";
                reminder.Content = "TuYa";

                reminder.BeginTime = ReminderPlus;
                reminder.ExpirationTime = ReminderPlusPast;
                reminder.RecurrenceType = ReminderRepeat;
                reminder.NavigationUri = ReminderUri;

                // Register the reminder with the system.
                ScheduledActionService.Add(reminder);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
        //-------------------------------------------------------
        //------------ PhotoChooser     -------------------------
        //-------------------------------------------------------
        private void PhotoChooserSaved()
        {
            // Attaches tempPic as the open note's single picture: saves so the note has a name,
            // replaces any existing picture, writes a resized PNG beside the note and saves again
            // so the XML lists the picture. Errors are only logged.
            try
            {
                this.isDirty = true;
                PageSave(); // important first save the current file 
                //then we can add new stuff!!!
                //replace picture if still one is there
                if (this.picturesCount >= MAXPICTURE)
                {
                    // With MAXPICTURE at 1 the old picture leaves grid and its slot is reused, so
                    // its file name is reused as well.
                    this.picturesCount--;
                    //Wenn die Datei vorher exisitierte dann existiert die vorherige sowieso schon...
                    this.grid.Children.RemoveAt(this.grid.Children.IndexOf(this.pictures[this.picturesCount]));
                }

                // e.g. "data/TuYa <timestamp> 01.ink.00.png" for slot 0; the old file of that name
                // is deleted and an empty one created for the write below.
                string filenameFile = filename + String.Format(".{0:00}", this.picturesCount) + FILEEXTENSIONPICTURES;


                //delete the previous file if present.

                if (_isf.FileExists(filenameFile))
                {
                    _isf.DeleteFile(filenameFile);

                }

                using (IsolatedStorageFileStream iso = _isf.CreateFile(filenameFile))
                {

                }
                //-----------------------------


                double aspect = (double)this.tempPic.PixelWidth / this.tempPic.PixelHeight;

                this.pictures[this.picturesCount] = new Image();


                this.pictures[this.picturesCount].Stretch = Stretch.Uniform;

                this.pictures[this.picturesCount].HorizontalAlignment = HorizontalAlignment.Left;
                this.pictures[this.picturesCount].VerticalAlignment = VerticalAlignment.Top;
                this.pictures[this.picturesCount].Margin = new Thickness(26,28,0,0);

                    // The width leaves 50 pixels of the background free and the height follows the
                    // photo's shape: a 1600 × 1200 photo on a 480-wide background gives 430 ×
                    // 322.5.
                    this.pictures[this.picturesCount].Width = this.imgBackground.ActualWidth - 50;

                    this.pictures[this.picturesCount].Height = this.pictures[this.picturesCount].Width / aspect;


                // The full decoded photo is shown at once; after a reload the smaller stored copy
                // is shown instead.
                this.pictures[this.picturesCount].Source = this.tempPic;


                WriteableBitmap picture = new WriteableBitmap(this.tempPic);
                // The stored copy is resized to the displayed size; Convert.ToInt32 rounds halves
                // to the even number, so 322.5 becomes 322.
                WriteableBitmap smallPicture = picture.Resize(System.Convert.ToInt32(this.pictures[this.picturesCount].Width), System.Convert.ToInt32(this.pictures[this.picturesCount].Height), WriteableBitmapExtensions.Interpolation.NearestNeighbor);

                //Save small picture
                ExtendedImage img = smallPicture.ToImage();

                PngEncoder pngEncoder = new PngEncoder();

                using (Stream stream = _isf.OpenFile(filenameFile, FileMode.Open, FileAccess.Write))
                {
                    pngEncoder.Encode(img, stream);
                    img.WriteToStream(stream, filenameFile);
                    stream.Close();
                }
                //-----------------------------

                this.grid.Children.Insert(this.grid.Children.IndexOf(this.inkSurface), this.pictures[this.picturesCount]);

                //--------
                this.picturesCount++;
                // Saving again writes the Image element for the new picture into the note file.
                this.isDirty = true;
                PageSave();
            }
            catch (Exception E)
            {
                System.Console.WriteLine(E.Message);
            }
        }

        /// <summary>
        /// Only a confirmed choice changes the note; the PageLoad afterwards reloads the picture
        /// from its stored resized file.
        /// </summary>
        private void PhotoChooserCompleted(object sender, PhotoResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                this.tempPic = new BitmapImage();
                tempPic.SetSource(e.ChosenPhoto);

                PhotoChooserSaved();

                PageLoad();
            }
        }

        /// <summary>
        /// Opens a note named in the page's query string. Each source (reminder, tile, shared
        /// picture) acts only once per page instance through its flag, so returning to the page,
        /// for example from the photo chooser, does not reload it again.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // respond to a parameter within the query string

            base.OnNavigatedTo(e);

            string ReminderParameter1 = "";
            string ReminderParameter2 = "";

            // get the parameter that was passed to this page
            this.NavigationContext.QueryString.TryGetValue("param1", out ReminderParameter1);
            this.NavigationContext.QueryString.TryGetValue("param2", out ReminderParameter2);


            // filename comes from Reminder AND from MediaLibrary!
            if ((!string.IsNullOrEmpty(ReminderParameter1))&&(!ReminderLoaded))
                {
                    // param1 carries the note path from the link that addReminder builds.
                    this.filename = ReminderParameter1;
                    PageLoad();
                    ReminderLoaded = true;
                }

            // filename comes from Reminder AND from MediaLibrary!
            this.NavigationContext.QueryString.TryGetValue("filename", out ReminderParameter1);
            if ((!string.IsNullOrEmpty(ReminderParameter1)) && (!TileLoaded))
            {
                // "filename" carries the note path from the tile link that addTile builds.
                this.filename = ReminderParameter1;
                PageLoad();
                TileLoaded = true;
            }

            // Coming From MediaLibrary?
            IDictionary<string, string> qs = this.NavigationContext.QueryString;
            // A "token" parameter names a picture in the media library that was handed to the app.
            if ((qs.ContainsKey("token")) && (!TokenLoaded))
            {
                // With isNew set, this save, if the page is dirty, writes to a freshly generated
                // name.
                this.isNew = true;
                PageSave();



                MediaLibrary myMediaLibrary = new MediaLibrary();
                // GetPictureFromToken looks up the shared picture, and GetImage gives its stream
                // for decoding.
                Picture myPicture = myMediaLibrary.GetPictureFromToken(qs["token"]);

                this.tempPic = new BitmapImage();
                tempPic.SetSource(myPicture.GetImage());

                // Setting isNew again makes the PageSave inside PhotoChooserSaved generate a fresh
                // name, so the picture and the strokes now on screen are written to a new note
                // file.
                this.isNew = true;
                PhotoChooserSaved();

                PageLoad();
                TokenLoaded = true;
            }
        }

        //-------------------------------------------------------
        //------------ Tile               -----------------------
        //-------------------------------------------------------

        private StandardTileData renderTile()
        {
            // Builds the tile for the open note from the same parts as a grid thumbnail, i.e.
            // paper, rotated thumbnail and pin, shrinks it by 5 pixels, places it on the tile
            // base, writes a 173 × 173 JPEG to the shell content folder and returns tile data that
            // points at it. After an error it logs and returns null.
            try
            {
                WriteableBitmap bitmap;
                WriteableBitmap pictureBitmap;

                bitmap = new WriteableBitmap(0, 0).FromResource(@"images/bgTileBase.png");

                //Create Note background
                string localfilename = this.filename;
                // Count() − 4 − 1 is the same colour digit that PageLoad reads.
                int bgColorIndexLocal = System.Convert.ToInt32(localfilename.Substring(localfilename.Count() - 4 - 1, 1)) % MAXNOTEBG;
                WriteableBitmap resourceFilecolorNote = new WriteableBitmap(0, 0).FromResource(@"images/colorNoteBase.png");

                WriteableBitmap resourceFilecolorNote2 = new WriteableBitmap(0, 0).FromResource(colorNote[bgColorIndexLocal]);
                Rect sourceRect = new Rect(0, 0, resourceFilecolorNote2.PixelWidth, resourceFilecolorNote2.PixelHeight);
                resourceFilecolorNote.Blit(new Point(0, 10), resourceFilecolorNote2, sourceRect, Colors.White, WriteableBitmapExtensions.BlendMode.None);

                if (_isf.FileExists(localfilename + FILEEXTENSIONSMALL))
                {
                    WriteableBitmap picture2;
                    using (var stream = _isf.OpenFile(localfilename + FILEEXTENSIONSMALL, FileMode.Open, FileAccess.Read))
                    {
                        picture2 = new WriteableBitmap(0, 0);
                        picture2.SetSource(stream);

                        pictureBitmap = picture2.RotateFree(colorNoteRotataAngle[bgColorIndexLocal]);

                        sourceRect = new Rect(0, 0, picture2.PixelWidth, resourceFilecolorNote2.PixelHeight);
                        // The thumbnail is placed at (44, 28), one or two pixels off from where
                        // showALLFiles puts it.
                        resourceFilecolorNote.Blit(new Point(44, 28), pictureBitmap, sourceRect, Colors.White, WriteableBitmapExtensions.BlendMode.None);
                    }
                }
                //fill in pin-pin-pixel (without rotation because we only do 90Degree rotation of whole Image)
                WriteableBitmap resourcePinFile = new WriteableBitmap(0, 0).FromResource(colorPin[System.Convert.ToInt32(localfilename.Substring(localfilename.Count() - 4 - 4, 1)) % MAXNOTEBG]);
                // The pin again comes from the last digit of the seconds, eight characters from
                // the end of the name.
                sourceRect = new Rect(0, 0, resourcePinFile.PixelWidth, resourcePinFile.PixelHeight);
                resourceFilecolorNote.Blit(new Point(57, -18), resourcePinFile, sourceRect, Colors.White, WriteableBitmapExtensions.BlendMode.None);

                resourceFilecolorNote.Invalidate();

                // Shrinking by 5 pixels each way with bilinear filtering leaves a margin on the
                // tile base.
                WriteableBitmap resourceFilecolorNote3 = resourceFilecolorNote.Resize(resourceFilecolorNote.PixelWidth - 5, resourceFilecolorNote.PixelHeight - 5, WriteableBitmapExtensions.Interpolation.Bilinear);
                sourceRect = new Rect(0, 0, resourceFilecolorNote3.PixelWidth, resourceFilecolorNote3.PixelHeight);
                bitmap.Blit(new Point(16, 0), resourceFilecolorNote3, sourceRect, Colors.White, WriteableBitmapExtensions.BlendMode.None);
                bitmap.Invalidate();

                // e.g. "data/TuYa <timestamp> 02.ink" becomes "Shared/ShellContent/TuYa
                // <timestamp> 02.ink.jpg"; deleteTile builds the same name.
                localfilename = LIVETILEFOLDER + localfilename.Substring(DATAFOLDER.Count()) + FILEEXTENSIONLIVETILE;

                if (this._isf.FileExists(localfilename))
                {
                    this._isf.DeleteFile(localfilename);
                }

                IsolatedStorageFileStream fileStreamTile = this._isf.CreateFile(localfilename);

                // The JPEG is written at 173 × 173 pixels with quality 100.
                bitmap.SaveJpeg(fileStreamTile, 173, 173, 0, 100);

                fileStreamTile.Close();


                StandardTileData pinData;


                // "isostore:" followed by the path is the URI form the shell uses to load a tile
                // image from isolated storage.
                pinData = new Microsoft.Phone.Shell.StandardTileData()
                {
                    BackgroundImage = new Uri("isostore:" + localfilename, UriKind.Absolute),
                    Count = null,
                    Title = "TuYa",
                    BackTitle = null,
                    BackContent = null
                };

                return pinData;

            }
            catch (Exception E)
            {
                System.Console.WriteLine(E.Message);
                return null;
            }

        }

        /// <summary>
        /// Redraws the tile only when one is pinned for this note, found by its link containing the
        /// note path; errors are only logged.
        /// </summary>
        private void updateTile()
        {
            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    var tile = ShellTile.ActiveTiles.FirstOrDefault(activeTile => activeTile.NavigationUri.ToString().Contains("/MainPage.xaml?filename=" + filename));
                    if (tile != null)
                    {
                        tile.Update(renderTile());
                    }
                }
                catch (Exception E)
                {
                    Console.WriteLine(E.Message);
                }
            }
        }

        /// <summary>
        /// Pins a tile whose link carries the note path as "filename", which OnNavigatedTo uses to
        /// reopen that note.
        /// </summary>
        private void addTile()
        {
            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    ShellTile.Create(new Uri("/MainPage.xaml?filename=" + filename, UriKind.Relative), renderTile());

                }
                catch (Exception E)
                {
                    Console.WriteLine(E.Message);
                }
            }

        }

        /// <summary>
        /// Unpins the note's tile and deletes its JPEG; when no tile is pinned, nothing is removed.
        /// </summary>
        private void deleteTile()
        {
            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    var tile = ShellTile.ActiveTiles.FirstOrDefault(activeTile => activeTile.NavigationUri.ToString().Contains("/MainPage.xaml?filename=" + filename));
                    if (tile != null)
                    {
                        tile.Delete();
                        _isf.DeleteFile(LIVETILEFOLDER + filename.Substring(DATAFOLDER.Count()) + FILEEXTENSIONLIVETILE);
                    }
                }
                catch (Exception E)
                {
                    Console.WriteLine(E.Message);
                }
            }
        }

    }
}
