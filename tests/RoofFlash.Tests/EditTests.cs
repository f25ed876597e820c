/*
 * Tests for the path from the plans screen to edit and delete. TwoFlashings builds job J1 with two
 * Apron records, 001 and 002, and returns the position of 001. Edit turns that position into the
 * taps that open the flashing on the edit form. The scenarios check which files are rewritten or
 * removed and what the job and flashing spinners list afterwards. Spinner positions are taken from
 * directory listings, so they assume the spinners list entries in the same order.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace RoofFlash.Tests
{
    public class EditTests
    {
        /// <summary>A job J1 holding two Apron flashings, 001 (A 100) and 002 (A 10), and the index of 001 in the edit list.</summary>
        static int TwoFlashings(Device device)
        {
            // Answers the dialog shown on start and creates J1, leaving the main menu on screen.
            device.Run(@"
                press OK
                tap btnJob
                type editText1 J1
                tap buttonSave
                press OK");
            // Saves 001 with A = 100 and 002 with A = 10. The press of OK between them dismisses
            // the first success dialog so the form can be filled again.
            device.Run(@"
                tap btnDraw
                pick gridview " + Device.GridIndex("English", "Apron_AB.png") + @"
                type editTextA 100
                type editTextB 50
                type editTextLength 10
                tap btnSaveAnother
                press OK
                type editTextA 10
                type editTextB 5
                type editTextLength 20
                tap btnSaveAnother");
            // The "*.xml*" pattern counts only the records, not the DXF files. The index is -1 if
            // Apron_001.xml is missing.
            return new DirectoryInfo(Device.App + "Jobs/J1").GetFiles("*.xml*").ToList().FindIndex(f => f.Name == "Apron_001.xml");
        }

        /// <summary>Commands that open flashing N of the first job's list on the edit form, from the main menu.</summary>
        static string Edit(int flashing) { return "tap btnPlans\ntap btnEdit\npick spinnerNumberEdit " + flashing + "\ntap btnEditFile\n"; }

        [Fact]
        public void EditingAFlashingReplacesItsRecordAndItsDrawing()
        {
            using var device = new Device(Device.ServerFiles);
            int first = TwoFlashings(device);
            // Changes A from 100 to 200 on flashing 001 and saves over it.
            string screen = device.Run(Edit(first) + "type editTextA 200\ntap btnSaveAnother\npress OK");

            Assert.Contains("spinnerNumberEdit Spinner [", screen);
            Assert.Contains("Apron_002.xml", Device.View(screen.Substring(0, screen.IndexOf("> tap btnEditFile")), "spinnerNumberEdit"));
            // Takes the transcript from opening the file up to the first typing, which is the form
            // as the edit loads it.
            string form = screen.Substring(screen.IndexOf("> tap btnEditFile"), screen.IndexOf("> type editTextA") - screen.IndexOf("> tap btnEditFile"));
            Assert.Contains("editTextA EditText \"100\"", form);
            Assert.Contains("editTextLength EditText \"10\"", form);
            Assert.Contains("imageFlashingGridViewPath ImageView Apron_AB.png", form);
            // In edit mode the job spinner is locked to J1 and the form shows a single "Save"
            // button; "Save and Return" is hidden.
            Assert.Contains("jobSpinner Spinner [*J1] (disabled)", form);
            Assert.Contains("btnSaveAnother Button \"Save\"", form);
            Assert.Contains("btnSaveAndReturn Button \"Save and Return\" (gone)", form);
            Assert.Contains("== Edit/Delete a Flashing", Device.Last(screen));

            Assert.Contains("<A>200</A>", File.ReadAllText(Device.App + "Jobs/J1/Apron_001.xml"));
            // Exactly one HEADER and one EOF section means the drawing was replaced, not added to.
            // The new A of 200 appears as a Y value after group code 20.
            string dxf = File.ReadAllText(Device.App + "Jobs/J1/Apron_001.dxf");
            Assert.Single(Regex.Matches(dxf, "\nHEADER\n"));
            Assert.Single(Regex.Matches(dxf, "\nEOF\n"));
            Assert.Contains("\n 20\n200\n", dxf);
            Assert.Contains("<A>10</A>", File.ReadAllText(Device.App + "Jobs/J1/Apron_002.xml"));
        }

        [Fact]
        public void AnEditThatDrawsNothingKeepsTheRecordAndLeavesNoSaveBehind()
        {
            using var device = new Device(Device.ServerFiles);
            int first = TwoFlashings(device);
            // A box with no number stops the save, and record 001 keeps A = 100.
            string screen = device.Run(Edit(first) + "type editTextA abc\ntap btnSaveAnother");
            Assert.Contains("-- dialog Error: Input Error in Box 'A', Failed to Save File [OK]", Device.Last(screen));
            Assert.DoesNotContain("Saved Successfully", Device.Last(screen));
            Assert.Contains("<A>100</A>", File.ReadAllText(Device.App + "Jobs/J1/Apron_001.xml"));

            // After a good edit, going back and opening a fresh Apron form with only a length
            // typed is rejected. The job still holds just the four files of 001 and 002.
            screen = device.Run(Edit(first) + "type editTextA 200\ntap btnSaveAnother\npress OK\nback\ntap btnDraw\npick gridview "
                + Device.GridIndex("English", "Apron_AB.png") + "\ntype editTextLength 5\ntap btnSaveAnother");
            Assert.Contains("-- dialog Error: Input Error in the One or more of the Text Boxes [OK]", Device.Last(screen));
            Assert.Equal(4, Directory.GetFiles(Device.App + "Jobs/J1").Length);
        }

        [Fact]
        public void AnUnreadableCompanyFileStillLetsAnEditBeSaved()
        {
            using var device = new Device(Device.ServerFiles);
            int first = TwoFlashings(device);
            // Truncated company XML that cannot be parsed as complete XML.
            File.WriteAllText(Device.App + "Company Info/CompanyInfo.xml", "<CompanyManagementInfo><UOM>MM");
            // The edit is still saved and drawn with the new A = 250, despite the broken company
            // file.
            device.Run(Edit(first) + "type editTextA 250\ntap btnSaveAnother\npress OK");

            Assert.Contains("<A>250</A>", File.ReadAllText(Device.App + "Jobs/J1/Apron_001.xml"));
            Assert.Contains("\n 20\n250\n", File.ReadAllText(Device.App + "Jobs/J1/Apron_001.dxf"));
        }

        [Fact]
        public void AnotherJobPickedInFileModeShowsAndDeletesItsOwnFlashings()
        {
            using var device = new Device(Device.ServerFiles);
            TwoFlashings(device);
            // button1 on the job screen starts a new job, J2.
            device.Run("tap btnJob\ntap button1\ntype editText1 J2\ntap buttonSave\npress OK");
            // Job folders listed in directory order, used as spinner positions for J1 and J2.
            var jobs = Directory.GetDirectories(Device.App + "Jobs").Select(Path.GetFileName).ToList();
            // Picking J2 on the draw form saves the flashing into J2. Its reference starts again
            // at 001, because numbering is per job.
            device.Run("tap btnDraw\npick gridview " + Device.GridIndex("English", "Apron_AB.png") + "\npick jobSpinner " + jobs.IndexOf("J2")
                + "\ntype editTextA 7\ntype editTextB 7\ntype editTextLength 7\ntap btnSaveAnother");
            // Opens the plans screen with J1 selected, then switches the edit screen's job spinner
            // to J2 before deleting, so the file list and the delete follow J2.
            string screen = device.Run("tap btnPlans\npick spinnerNumber " + jobs.IndexOf("J1") + "\ntap btnEdit\npick spinnerNumber " + jobs.IndexOf("J2")
                + "\ntap btnDeleteFile\npress Yes");

            // Before the delete, the list holds only J2's single record. Afterwards it is empty,
            // and J1's file of the same name is untouched.
            Assert.Equal("spinnerNumberEdit Spinner [*Apron_001.xml]", Device.View(screen.Substring(0, screen.IndexOf("> tap btnDeleteFile")), "spinnerNumberEdit"));
            Assert.Equal("spinnerNumberEdit Spinner []", Device.View(screen, "spinnerNumberEdit"));
            Assert.False(File.Exists(Device.App + "Jobs/J2/Apron_001.xml"));
            Assert.True(File.Exists(Device.App + "Jobs/J1/Apron_001.xml"));
        }

        [Fact]
        public void DeletingAFlashingRemovesItsRecordDrawingAndListEntry()
        {
            using var device = new Device(Device.ServerFiles);
            int first = TwoFlashings(device);
            // Deleting asks for confirmation. Yes removes both the XML and the DXF of 001, and the
            // list then holds only 002.
            string screen = device.Run("tap btnPlans\ntap btnEdit\npick spinnerNumberEdit " + first + "\ntap btnDeleteFile\npress Yes");

            Assert.Contains("-- dialog Warning: Are You Sure You Would Like To Erase This Flashing [Yes] [No]", screen);
            Assert.Equal("spinnerNumberEdit Spinner [*Apron_002.xml]", Device.View(screen, "spinnerNumberEdit"));
            Assert.False(File.Exists(Device.App + "Jobs/J1/Apron_001.xml"));
            Assert.False(File.Exists(Device.App + "Jobs/J1/Apron_001.dxf"));
            Assert.True(File.Exists(Device.App + "Jobs/J1/Apron_002.dxf"));
        }

        [Fact]
        public void DeletingAJobAsksFirstAndYesRemovesItsFolder()
        {
            using var device = new Device(Device.ServerFiles);
            TwoFlashings(device);
            // Answering No keeps the job folder.
            string screen = device.Run("tap btnPlans\ntap btnDelete\npress No");
            Assert.Contains("-- dialog Warning: Are You Sure You Would Like To Erase This Job [Yes] [No]", screen);
            Assert.True(Directory.Exists(Device.App + "Jobs/J1"));

            // After the folder is gone, opening edit finds no job: the spinner is empty and an
            // error dialog is shown.
            screen = device.Run("tap btnPlans\ntap btnDelete\npress Yes\ntap btnEdit");
            Assert.False(Directory.Exists(Device.App + "Jobs/J1"));
            Assert.Contains("spinnerNumber Spinner []", Device.Last(screen));
            Assert.Contains("-- dialog Error: There is No Job To Edit [OK]", Device.Last(screen));
        }

        [Fact]
        public void AJobWithNoFlashingsSaysSo()
        {
            // Built with no server files, and the script starts straight at the main menu.
            using var device = new Device(null);
            string screen = device.Run("tap btnJob\ntype editText1 J9\ntap buttonSave\npress OK\ntap btnPlans\ntap btnEdit");

            Assert.Contains("-- dialog Error: There are no Flashings For This Job [OK]", Device.Last(screen));
            // With no flashings in the job, the Edit File button is hidden.
            Assert.Contains("btnEditFile Button \"Edit File\" (gone)", Device.Last(screen));
        }
    }
}
