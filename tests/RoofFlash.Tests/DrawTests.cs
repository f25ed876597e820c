/*
 * Tests that drive the device through newline-separated command scripts (tap, type, press, pick)
 * and check two things: the screen transcript that Run returns, and the XML record and DXF drawing
 * saved under Jobs/J1. WithJob creates job J1, and in the "MM" case switches the company unit, so
 * each scenario starts at the main menu with a job to save into. Draw turns a unit and image name
 * into a grid pick. Vertices reads back the drawn points, and Near compares them to six decimal
 * places. Conv is also checked directly, with no device.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace RoofFlash.Tests
{
    public class DrawTests
    {
        /// <summary>
        /// Answers the dialog shown on start, opens job entry, saves job J1 and dismisses the
        /// confirmation, leaving the main menu on screen.
        /// </summary>
        const string Job = @"
                press OK
                tap btnJob
                type editText1 J1
                tap buttonSave
                press OK";

        /// <summary>A device with the shapes downloaded, job J1 made, and the company in that unit.</summary>
        static Device WithJob(string unit)
        {
            var device = new Device(Device.ServerFiles);
            device.Run(Job);
            // Only the exact string "MM" switches units; any other value keeps the company's
            // default unit.
            if (unit == "MM") device.Run(Device.Millimetres);
            return device;
        }

        /// <summary>Commands that open the form of that shape from the main menu.</summary>
        static string Draw(string unit, string png) { return "tap btnDraw\npick gridview " + Device.GridIndex(unit, png); }

        /// <summary>The VERTEX points of a drawing.</summary>
        static List<(double X, double Y)> Vertices(string dxf)
        {
            // Trimming removes the carriage returns and the padding around group codes such as "
            // 10", so exact string matches on "VERTEX" work.
            string[] lines = File.ReadAllText(dxf).Split('\n').Select(l => l.Trim()).ToArray();
            var points = new List<(double, double)>();
            // The X and Y values are read from four and six lines after each VERTEX marker, so
            // this relies on the exact line layout of the written DXF. The invariant culture keeps
            // "40.5" parsing as a decimal point under any locale.
            for (int i = 0; i < lines.Length; i++)
                if (lines[i] == "VERTEX")
                    points.Add((double.Parse(lines[i + 4], CultureInfo.InvariantCulture), double.Parse(lines[i + 6], CultureInfo.InvariantCulture)));
            return points;
        }

        /// <summary>
        /// Assert.Equal with a precision of 6 rounds both values to six decimal places, which
        /// absorbs floating error from the trigonometry in the drawing.
        /// </summary>
        static void Near((double X, double Y) expected, (double X, double Y) actual)
        {
            Assert.Equal(expected.X, actual.X, 6);
            Assert.Equal(expected.Y, actual.Y, 6);
        }

        [Fact]
        public void AFlashingIsSavedAsARecordAndADrawing()
        {
            using var device = WithJob("English");
            string screen = device.Run(@"
                " + Draw("English", "Apron_AB.png") + @"
                type editTextColor Red
                type editTextCoating Zinc
                type editTextThickness 0.55
                type editTextRoofType Corrugated
                type editTextA 100
                type editTextB 3' 4 1/2""
                type editTextLength 2400
                type editTextNoOf 3
                tap btnSaveAnother");

            // Checks the shape grid as it appears before the pick command, taking everything up to
            // the first "> pick" in the transcript.
            Assert.Equal(3, Device.View(screen.Substring(0, screen.IndexOf("> pick")), "gridview").Split('|').Length);
            Assert.Contains("imageFlashingGridViewPath ImageView Apron_AB.png", screen);
            Assert.Contains("EditTextImageName EditText \"Apron\"", screen);
            // Apron_AB has boxes A and B only, so box C is hidden while box B stays visible.
            Assert.Contains("editTextC EditText \"\" (gone)", screen);
            Assert.DoesNotContain("editTextB EditText \"\" (gone)", screen);
            Assert.Contains("-- dialog Information: Saved Successfully [OK]", Device.Last(screen));

            // The record is named after the flashing type and a three-digit reference that starts
            // at 001 in a new job.
            string xml = File.ReadAllText(Device.App + "Jobs/J1/Apron_001.xml");
            foreach (string value in new[] { "<JobNumber>J1</JobNumber>", "<Color>Red</Color>", "<Coating>Zinc</Coating>", "<Thickness>0.55</Thickness>",
                "<RoofType>Corrugated</RoofType>", "<ImageName>Apron_AB.png</ImageName>", "<FlashingType>Apron</FlashingType>", "<A>100</A>",
                "<B>3' 4 1/2\"</B>", "<Length>2400</Length>", "<NumberOf>3</NumberOf>", "<Reference>001</Reference>" })
                Assert.Contains(value, xml);
            // A = 100 becomes the Y of both points. B = 3' 4 1/2" is 3×12 + 4 + 0.5 = 40.5 inches,
            // which becomes the X step from 0 to 40.5.
            var points = Vertices(Device.App + "Jobs/J1/Apron_001.dxf");
            Assert.Equal(2, points.Count);
            Near((0, 100), points[0]);
            Near((40.5, 100), points[1]);

            // Opening a second shape after a save shows the colour and roof type already filled in
            // from the previous flashing.
            screen = device.Run(Draw("English", "Valley_ABX.png"));
            Assert.Contains("editTextColor EditText \"Red\"", screen);
            Assert.Contains("editTextRoofType EditText \"Corrugated\"", screen);
        }

        [Fact]
        public void ConvReadsFeetAndInchesInchesPlainNumbersAndSixDigits()
        {
            // 3 feet × 12 + 4 + 1/2 inch = 40.5. The inch mark alone gives 4.5, and a plain number
            // is taken as it stands.
            Assert.Equal(40.5, FlashingImages.Conv("3' 4 1/2\""));
            Assert.Equal(4.5, FlashingImages.Conv("4 1/2\""));
            Assert.Equal(12.25, FlashingImages.Conv("12.25"));
            // Six bare digits are also read as a measurement and give the same 40.5 as 3' 4 1/2".
            // Empty text gives 0, and letters throw FormatException.
            Assert.Equal(40.5, FlashingImages.Conv("030408"));
            Assert.Equal(0, FlashingImages.Conv(""));
            Assert.Throws<FormatException>(() => FlashingImages.Conv("abc"));
        }

        [Fact]
        public void ABoxHoldingNoNumberStopsTheSave()
        {
            // The first save fails on "12x". The two presses of OK dismiss the error dialogs, and
            // the second attempt with "1/2cm" also fails. No file may appear in the job folder
            // after either attempt.
            using var device = WithJob("MM");
            string screen = device.Run(@"
                " + Draw("MM", "Valley_ABX.png") + @"
                type editTextA 12x
                type editTextB 50
                type editTextX 45
                type editTextLength 100
                tap btnSaveAnother
                press OK
                press OK
                type editTextA 1/2cm
                tap btnSaveAnother");

            // The text before the first "> press OK" holds the result of the first save, and Last
            // holds the result of the second.
            Assert.Contains("-- dialog Error: Input Error in Box 'A', Failed to Save File [OK]", screen.Substring(0, screen.IndexOf("> press OK")));
            Assert.Contains("-- dialog Error: Input Error in Box 'A', Failed to Save File [OK]", Device.Last(screen));
            Assert.DoesNotContain("Saved Successfully", screen);
            Assert.Empty(Directory.GetFiles(Device.App + "Jobs/J1"));
        }

        [Fact]
        public void MillimetreBoxesTakeCmMmAndDegSuffixes()
        {
            using var device = WithJob("MM");
            device.Run(@"
                " + Draw("MM", "Valley_ABX.png") + @"
                type editTextA 12cm
                type editTextB 50mm
                type editTextX 45deg
                type editTextLength 100
                tap btnSaveAndReturn");

            string xml = File.ReadAllText(Device.App + "Jobs/J1/Valley_001.xml");
            Assert.Contains("<A>120</A>", xml);
            Assert.Contains("<B>50</B>", xml);
            Assert.Contains("<X>45</X>", xml);
            var points = Vertices(Device.App + "Jobs/J1/Valley_001.dxf");
            double r = Math.PI / 180;
            // The expected first vertex is A at 135°, so 120·cos135° ≈ -84.853 and 120·sin135° ≈
            // 84.853. The second vertex adds B = 50 at 45° to the first.
            Near((120 * Math.Cos(135 * r), 120 * Math.Sin(135 * r)), points[0]);
            Near((points[0].X + 50 * Math.Cos(45 * r), points[0].Y + 50 * Math.Sin(45 * r)), points[1]);
        }

        [Fact]
        public void ReferencesAreNumberedAfterATypedPrefix()
        {
            // The first two saves get 001 and 002. Typing "P" in the Ref box before the third save
            // gives P003, so the counter keeps going and the prefix is put in front of the number.
            using var device = WithJob("English");
            string screen = device.Run(@"
                " + Draw("English", "Apron_AB.png") + @"
                type editTextA 1
                type editTextB 2
                type editTextLength 10
                tap btnSaveAnother
                press OK
                type editTextA 1
                type editTextB 2
                type editTextLength 20
                tap btnSaveAnother
                press OK
                type editTextA 1
                type editTextB 2
                type editTextRef P
                type editTextLength 30
                tap btnSaveAndReturn");

            // Ordinal sorting gives a fixed order whatever the culture: digits sort before "P", so
            // P003 comes last.
            Assert.Equal(new[] { "Apron_001.dxf", "Apron_001.xml", "Apron_002.dxf", "Apron_002.xml", "Apron_P003.dxf", "Apron_P003.xml" },
                Directory.GetFiles(Device.App + "Jobs/J1").Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            Assert.Contains("<Reference>P003</Reference>", File.ReadAllText(Device.App + "Jobs/J1/Apron_P003.xml"));
            Assert.Contains("== Select a Flashing", Device.Last(screen));
        }

        [Fact]
        public void ReturnWithALengthTypedAsksAndYesSaves()
        {
            using var device = WithJob("English");
            string screen = device.Run(@"
                " + Draw("English", "Apron_AB.png") + @"
                type editTextA 1
                type editTextB 2
                type editTextLength 10
                tap btnReturn
                press Yes");

            Assert.Contains("-- dialog Warning: Length or No Off is Not Blank Would you like to save [Yes] [No]", screen);
            Assert.Contains("== Exact Flashing", Device.Last(screen));
            Assert.True(File.Exists(Device.App + "Jobs/J1/Apron_001.xml"));
        }

        [Fact]
        public void WithNoJobTheFormSendsTheUserToMakeOne()
        {
            // Without a job, picking a shape shows an error whose button is "Ok", not "OK".
            // Pressing it opens the job entry screen.
            using var device = new Device(Device.ServerFiles);
            string screen = device.Run("press OK\ntap btnDraw\npick gridview 0\npress Ok");

            Assert.Contains("-- dialog Error: You Need To Create a Job [Ok]", screen);
            Assert.Contains("== Job Entry", Device.Last(screen));
        }

        [Fact]
        public void UnderACommaLocaleTheDrawingKeepsDecimalPoints()
        {
            // A server folder holding only Barge_AB, so the shape is at grid index 0. Its third
            // segment has a fixed distance of 2.5 rather than a box letter.
            string folder = Device.Folder("English", new Dictionary<string, string>
            {
                ["Barge_AB"] = "<Parameter type=\"1\" distance=\"A\" angle=\"270\"/><Parameter type=\"1\" distance=\"B\" angle=\"0\" bulge=\"0.25\"/>"
                    + "<Parameter type=\"1\" distance=\"2.5\" angle=\"90\"/>",
            });
            using var device = new Device(folder);
            device.Run(Job);
            // The second argument runs the script under a German locale, where a comma is the
            // decimal separator.
            device.Run("tap btnDraw\npick gridview 0\ntype editTextA 1.5\ntype editTextB 3' 4 1/2\"\ntype editTextLength 5\ntap btnSaveAnother", "de_DE.UTF-8");

            // The bulge of 0.25 is written after group code 42 with a decimal point, not a comma.
            Assert.Contains("\n 42\n0.25\n", File.ReadAllText(Device.App + "Jobs/J1/Barge_001.dxf"));
            var points = Vertices(Device.App + "Jobs/J1/Barge_001.dxf");
            // A = 1.5 at 270° gives (0, -1.5). B = 40.5 at 0° gives (40.5, -1.5). The fixed 2.5 at
            // 90° gives (40.5, 1.0).
            Near((0, -1.5), points[0]);
            Near((40.5, -1.5), points[1]);
            Near((40.5, 1), points[2]);
        }

        [Fact]
        public void AMillimetreTemplateUnderAnEnglishCompanyScalesBy25_4()
        {
            // Only A carries uom="mm". B is typed in feet and inches under the English company.
            string folder = Device.Folder("English", new Dictionary<string, string>
            {
                ["Ridge_AB"] = "<Parameter type=\"1\" distance=\"A\" angle=\"0\" uom=\"mm\"/><Parameter type=\"1\" distance=\"B\" angle=\"90\"/>",
            });
            using var device = new Device(folder);
            device.Run(Job);
            device.Run("tap btnDraw\npick gridview 0\ntype editTextA 2\ntype editTextB 1' 0\"\ntype editTextLength 5\ntap btnSaveAnother");

            // Both distances come out multiplied by 25.4: A = 2 gives 50.8, and B = 1' 0" = 12
            // inches gives 304.8.
            var points = Vertices(Device.App + "Jobs/J1/Ridge_001.dxf");
            Near((50.8, 0), points[0]);
            Near((50.8, 304.8), points[1]);
        }
    }
}
