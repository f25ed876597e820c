/*
 * Tests for fetching shape images and saving company settings. The first start copies every listed
 * shape, as a PNG and XML pair, into Images/<unit>; a second start does not download again.
 * Company settings, including the unit, are saved to CompanyInfo.xml and shown again. An update
 * code downloads an extra pack, an unknown code reports a failure but the settings are still
 * saved, and a readme entry that points outside the unit folder is not copied. Files returns a
 * unit folder's file names in sorted order for exact comparison.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace RoofFlash.Tests
{
    public class ImageTests
    {
        static string[] Files(string unit)
        {
            return Directory.GetFiles(Device.App + "Images/" + unit).Select(Path.GetFileName).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void FirstStartDownloadsEveryListedShapeAndASecondStartNothing()
        {
            using var device = new Device(Device.ServerFiles);
            // The first press of OK starts the download, which fills English with four shapes and
            // MM with two. The temporary readme is not left in Temp.
            string first = device.Run("press OK");

            Assert.Contains("-- dialog Information: Downloading Flashing Images", first);
            Assert.DoesNotContain("Download Failed", first);
            Assert.Equal(new[] { "Apron_AB.png", "Apron_AB.xml", "Barge_ABC.png", "Barge_ABC.xml", "Ridge_ABXY.png", "Ridge_ABXY.xml", "Valley_ABX.png", "Valley_ABX.xml" }, Files("English"));
            Assert.Equal(new[] { "Apron_AB.png", "Apron_AB.xml", "Valley_ABX.png", "Valley_ABX.xml" }, Files("MM"));
            Assert.False(File.Exists(Device.App + "Temp/EFReadme.txt"));

            // Removing a file and running again shows no download, and the file stays missing, so
            // a later start does not restore single files.
            File.Delete(Device.App + "Images/MM/Apron_AB.xml");
            Assert.DoesNotContain("Downloading", device.Run("show"));
            Assert.False(File.Exists(Device.App + "Images/MM/Apron_AB.xml"));
        }

        [Fact]
        public void CompanySettingsAreSavedAndShownAgain()
        {
            using var device = new Device(Device.ServerFiles);
            device.Run("press OK");
            string screen = device.Run(@"
                tap btnEditC
                type editTextCompany Acme Roofing
                type editTextAdd 1 Main Rd
                type editTextAdd2 Unit 2
                type editTextCity Wellington
                type editTextState WGN
                type editTextZipCode 6011
                type editTextPhone 04 555 1234
                type editTextFax 04 555 1235
                type editTextMobile 021 555 1236
                type editTextEmail orders@acme.example
                pick spinnerMeasurements " + Directory.GetDirectories(Device.App + "Images").Select(Path.GetFileName).ToList().IndexOf("MM") + @"
                tap btn_Save");

            Assert.Contains("-- dialog Information: Data Was Saved Successfully [OK]", Device.Last(screen));
            string xml = File.ReadAllText(Device.App + "Company Info/CompanyInfo.xml");
            foreach (string value in new[] { "<UOM>MM</UOM>", "<CompanyName>Acme Roofing</CompanyName>", "<Address1>1 Main Rd</Address1>",
                "<Address2>Unit 2</Address2>", "<City>Wellington</City>", "<State>WGN</State>", "<ZipCode>6011</ZipCode>", "<Phone>04 555 1234</Phone>",
                "<Fax>04 555 1235</Fax>", "<MobilePhone>021 555 1236</MobilePhone>", "<SendersEmail>orders@acme.example</SendersEmail>" })
                Assert.Contains(value, xml);

            screen = device.Run("tap btnEditC");
            // On reopening, MM is the selected unit (marked "*") and English is still offered.
            Assert.Contains("*MM", Device.View(screen, "spinnerMeasurements"));
            Assert.Contains("English", Device.View(screen, "spinnerMeasurements"));
            Assert.Equal("editTextCompany EditText \"Acme Roofing\"", Device.View(screen, "editTextCompany"));
            Assert.Equal("editTextEmail EditText \"orders@acme.example\"", Device.View(screen, "editTextEmail"));
        }

        [Fact]
        public void AnUpdateCodeDownloadsItsPackAndReturnsToTheMenu()
        {
            using var device = new Device(Device.ServerFiles);
            // After the code's pack is downloaded, the OK returns to the main menu. The new Gutter
            // shape appears in both unit folders.
            string screen = device.Run(@"
                press OK
                tap btnEditC
                type editTextUpdate EF2026
                tap btn_Save
                press OK");

            Assert.DoesNotContain("Update Failed", screen);
            Assert.Contains("== Exact Flashing", Device.Last(screen));
            Assert.Contains("Gutter_ABC.png", Files("English"));
            Assert.Contains("Gutter_ABC.xml", Files("MM"));
        }

        [Fact]
        public void AnUnknownUpdateCodeSaysUpdateFailedAndStillSaves()
        {
            using var device = new Device(Device.ServerFiles);
            string screen = device.Run(@"
                press OK
                tap btnEditC
                type editTextCompany Acme
                type editTextUpdate NOSUCH
                tap btn_Save");

            // An unknown code shows "Update Failed", yet the other settings are still saved in the
            // same tap.
            Assert.Contains("-- dialog Error: Update Failed [OK]", Device.Last(screen));
            Assert.Contains("-- dialog Information: Data Was Saved Successfully [OK]", Device.Last(screen));
            Assert.Contains("<CompanyName>Acme</CompanyName>", File.ReadAllText(Device.App + "Company Info/CompanyInfo.xml"));
        }

        [Fact]
        public void AReadmeNameOutsideTheUnitFolderIsSkipped()
        {
            // The third argument names a readme entry "../Outside.png", which points one level
            // above the English folder.
            string folder = Device.Folder("English", new Dictionary<string, string> { ["Apron_AB"] = "" }, "../Outside.png");
            // Puts a real picture at that outside path on the server, so only the path rule can
            // keep it out.
            File.Copy(Path.Combine(folder, "ExactFlashing/Trial/English/Apron_AB.png"), Path.Combine(folder, "ExactFlashing/Trial/Outside.png"));
            using var device = new Device(folder);
            device.Run("press OK");

            // Only the Apron pair is copied, and nothing is written next to the unit folders.
            Assert.Equal(new[] { "Apron_AB.png", "Apron_AB.xml" }, Files("English"));
            Assert.False(File.Exists(Device.App + "Images/Outside.png"));
        }
    }
}
