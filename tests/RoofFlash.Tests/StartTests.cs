/*
 * Starts the app with a fresh Device, opens Job Entry and Company Settings and backs out of each,
 * then checks the startup menu, the download error, the app folders and the default company file.
 */
using System.IO;
using Xunit;

namespace RoofFlash.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTheMenuMakesTheFoldersAndFailsTheDownloadWithoutAServer()
        {
            using var device = new Device(null);
            string screen = device.Run(@"
                tap btnJob
                back
                tap btnEditC
                back");

            // Output before the first echoed command is the startup screen alone.
            string menu = screen.Substring(0, screen.IndexOf("\n> "));
            Assert.Contains("== Exact Flashing", menu);
            Assert.Contains("tvTitle TextView \"    Exact Flashing Trial\"", menu);
            Assert.Contains("tvFooter TextView \"Exact Flashing Full Version", menu);
            foreach (string button in new[] { "btnJob Button \"Jobs\"", "btnDraw Button \"Draw a Flashing\"", "btnEditC Button \"Company Settings\"",
                "btnPlans Button \"Edit/Delete Flashings\"", "btnEmail Button \"Email Order\"" })
                Assert.Contains("\n" + button + "\n", menu);
            Assert.Contains("btnEditP Button \"Edit Plans\" (gone)", menu);
            // The download error appears at startup, before any scripted command runs.
            Assert.Contains("-- dialog Error: Download Failed [OK]", menu);
            Assert.Contains("== Job Entry", screen);
            Assert.Contains("== Management", screen);
            Assert.Contains("== Exact Flashing", Device.Last(screen));

            foreach (string dir in new[] { "Company Info", "Email Info", "Projects", "Jobs", "Images/English", "Images/MM", "Temp" })
                Assert.True(Directory.Exists(Device.App + dir), dir);
            // A new company file gets English as its default unit of measure.
            Assert.Contains("<UOM>English</UOM>", File.ReadAllText(Device.App + "Company Info/CompanyInfo.xml"));
        }
    }
}
