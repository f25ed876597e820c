/*
 * Checks job entry end to end by driving the app through scripted Device commands and then reading
 * each job's saved ProjectInfo XML file from disk. The first test creates jobs J100 and J200,
 * reopens J100 through the job spinner, changes its project and confirms that only that file
 * changed. The second test confirms that saving with a blank job number is refused and creates no
 * job folder.
 */
using System.IO;
using Xunit;

namespace RoofFlash.Tests
{
    public class JobTests
    {
        static string Details(string job) { return File.ReadAllText(Device.App + "Jobs/" + job + "/ProjectInfo/JobNoWithClientInfo.xml"); }

        [Fact]
        public void JobsAreMadeListedPickedAndSavedOver()
        {
            using var device = new Device(null);
            string screen = device.Run(@"
                tap btnJob
                type editText1 J100
                type editTextClientName Alice
                type editTextAddress1 1 Main Rd
                type editTextAddress2 Unit 2
                type editTextCity Wellington
                type editTextSiteAddress 9 Site St
                type editTextProject Shed
                tap buttonSave
                press OK
                tap btnJob
                tap button1
                type editText1 J200
                type editTextClientName Bob
                tap buttonSave");
            // The Bob job is saved last, so its success dialog is what the final screen shows.
            Assert.Contains("-- dialog Information: Saved Successfully [OK]", Device.Last(screen));
            foreach (string value in new[] { "<ClientName>Alice</ClientName>", "<Address1>1 Main Rd</Address1>", "<Address2>Unit 2</Address2>",
                "<City>Wellington</City>", "<SiteAddress>9 Site St</SiteAddress>", "<Project>Shed</Project>" })
                Assert.Contains(value, Details("J100"));

            // The spinner index used for J100 follows the order of the folders on disk: if the
            // first folder ends with J100 the index is 0, otherwise 1.
            int alice = Directory.GetDirectories(Device.App + "Jobs")[0].EndsWith("J100") ? 0 : 1;
            screen = device.Run("tap btnJob\npick spinnerJobNo " + alice + "\ntype editTextProject Barn\ntap buttonSave\npress OK");
            // Once an existing job is picked, the job number field is hidden and the other fields
            // are filled from that job's saved file.
            Assert.Contains("editText1 EditText \"\" (gone)", screen);
            Assert.Contains("editTextClientName EditText \"Alice\"", screen);
            Assert.Contains("editTextCity EditText \"Wellington\"", screen);
            // Dismissing the save dialog returns to the main menu.
            Assert.Contains("== Exact Flashing", Device.Last(screen));
            Assert.Contains("<Project>Barn</Project>", Details("J100"));
            Assert.Contains("<ClientName>Alice</ClientName>", Details("J100"));
            Assert.Contains("<ClientName>Bob</ClientName>", Details("J200"));
        }

        [Fact]
        public void ANewJobWithABlankNumberIsRefused()
        {
            using var device = new Device(null);
            string screen = device.Run("tap btnJob\ntap buttonSave\npress OK\ntap btnJob\ntap button1\ntype editTextClientName Nobody\ntap buttonSave");

            // Only the output before the first dismissal is searched, so this proves the first
            // save, with every field blank, was refused.
            Assert.Contains("-- dialog Error: You Cannot Have a Blank Job [OK]", screen.Substring(0, screen.IndexOf("> press OK")));
            // The second attempt has a client name but still no number, and it is refused as well.
            Assert.Contains("-- dialog Error: You Cannot Have a Blank Job [OK]", Device.Last(screen));
            Assert.Empty(Directory.GetDirectories(Device.App + "Jobs"));
        }
    }
}
