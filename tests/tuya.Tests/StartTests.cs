/*
 * Checks what a start does on its own: it renames old thumbnails to end in .png, removes reminders
 * whose time has passed, hides every menu and opens the newest note. With no notes it opens a new
 * yellow note that has no file yet.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Scheduler;
using Xunit;

namespace tuya.Tests
{
    public class StartTests : TuYaTest
    {
        [Fact]
        public void StartRenamesThumbnailsRemovesPastRemindersHidesMenusAndOpensTheNewestNote()
        {
            MakeNote(1, 1);
            string newest = MakeNote(2, 2);
            // A thumbnail named without ".png" gets that ending at start.
            Write("data/TuYa 2020-01-01 10-00-00 01.ink.small", "");
            ScheduledActionService.Add(new Reminder("past") { BeginTime = DateTime.Now.AddMinutes(-1) });
            // Only the past reminder is removed; the future one stays.
            ScheduledActionService.Add(new Reminder("future") { BeginTime = DateTime.Now.AddDays(1) });

            Start();

            Assert.Equal(newest, page.filename);
            Assert.Equal(2, Strokes.Single().StylusPoints.Single().X);
            Assert.Equal("images/bgG.jpg", Background());
            Assert.True(store.FileExists("data/TuYa 2020-01-01 10-00-00 01.ink.small.png"));
            Assert.False(store.FileExists("data/TuYa 2020-01-01 10-00-00 01.ink.small"));
            Assert.Equal("future", ScheduledActionService.GetActions<ScheduledNotification>().Single().Name);
            // One or more buttons from each menu and the notes list, each hidden at start.
            foreach (string menu in new[] { "btnBGcolorY", "btnBGcolorA", "btnPen", "btnPenColorMenu0", "btnPenSizeMenu6", "btnNew", "btnPin", "btnReminderMenu09", "btnNote0" })
            {
                Assert.Equal(Visibility.Collapsed, Element<Image>(menu).Visibility);
            }
        }

        [Fact]
        public void StartWithoutNotesOpensANewYellowNote()
        {
            Start();

            Assert.Null(page.filename);
            Assert.Empty(Strokes);
            Assert.Equal("images/bgY.jpg", Background());
        }
    }
}
