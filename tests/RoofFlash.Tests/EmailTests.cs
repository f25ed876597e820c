/*
 * Tests for the order form. Saved order details go into a per-job file and a shared last-entered
 * file, and are shown again later. Sending writes a transcript block starting "-- email" with the
 * recipients, subject, attachment paths and a body that groups the flashings. Sending also writes
 * Temp/ExactFlashing.pdf, whose pages PdfPages reads back as raw content text. Order sets up the
 * company details, job J7 and three flashings that the send scenario expects.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using iTextSharp.text.pdf;
using Xunit;

namespace RoofFlash.Tests
{
    public class EmailTests
    {
        const string Pdf = Device.App + "Temp/ExactFlashing.pdf";

        /// <summary>Company details, job J7 for Carol, and three flashings: two Aprons of one size and a Valley.</summary>
        static void Order(Device device)
        {
            // Company details and a job with a client name and site address, which appear in the
            // email body and the PDF.
            device.Run(@"
                press OK
                tap btnEditC
                type editTextCompany Acme Roofing
                type editTextCity Wellington
                type editTextEmail orders@acme.example
                tap btn_Save
                press OK
                tap btnJob
                type editText1 J7
                type editTextClientName Carol
                type editTextSiteAddress 1 High St
                tap buttonSave
                press OK");
            // The two Aprons share A and B but differ in length and count, giving references 001
            // and 002. "Save and Return" goes back to the shape grid, so the Valley can be picked
            // next and gets 003.
            device.Run(@"
                tap btnDraw
                pick gridview " + Device.GridIndex("English", "Apron_AB.png") + @"
                type editTextColor Red
                type editTextA 100
                type editTextB 50
                type editTextLength 2400
                type editTextNoOf 2
                tap btnSaveAnother
                press OK
                type editTextA 100
                type editTextB 50
                type editTextLength 1200
                type editTextNoOf 1
                tap btnSaveAndReturn
                pick gridview " + Device.GridIndex("English", "Valley_ABX.png") + @"
                type editTextA 30
                type editTextB 40
                type editTextX 45
                type editTextLength 3000
                type editTextNoOf 4
                tap btnSaveAndReturn");
        }

        /// <summary>
        /// Pages are numbered from 1. Latin1 maps each byte to one character, so text operators
        /// such as "(…)Tj" can be searched as plain strings.
        /// </summary>
        static string[] PdfPages()
        {
            var reader = new PdfReader(Pdf);
            return Enumerable.Range(1, reader.NumberOfPages).Select(p => Encoding.Latin1.GetString(reader.GetPageContent(p))).ToArray();
        }

        [Fact]
        public void OrderDetailsAreSavedPerJobAndShownAgainWithTodaysDate()
        {
            using var device = new Device(null);
            device.Run("tap btnJob\ntype editText1 J7\ntap buttonSave\npress OK");
            // Fills in every order field, including a fixed date, and saves the form for job J7.
            string screen = device.Run(@"
                tap btnEmail
                type editDate 1 January 2020
                type editDateReq Friday
                type editOrder Dan
                type editDelivery Leave at gate
                type editMobile 021 555
                type textSE1 supplier@metal.example
                type textCCs1 boss@acme.example
                tap btnSave
                press OK");
            Assert.Contains("-- dialog Information: Data was Saved, Successfully!", screen);
            Assert.Contains("== Exact Flashing", Device.Last(screen));
            // Order details are kept in the job's own folder, while the CC address also goes into
            // a shared file under Email Info.
            Assert.Contains("<OrderedBy>Dan</OrderedBy>", File.ReadAllText(Device.App + "Jobs/J7/EmailData/EmailDataOnForJobNumber.xml"));
            Assert.Contains("<EmailCc>boss@acme.example</EmailCc>", File.ReadAllText(Device.App + "Email Info/emailLastEntered.xml"));

            screen = device.Run("tap btnEmail");
            // Reopening replaces the saved date with today's date in "d MMMM yyyy" form, as
            // formatted by the current culture. The other fields come back as saved.
            Assert.Equal("editDate EditText \"" + DateTime.Today.ToString("d MMMM yyyy") + "\"", Device.View(screen, "editDate"));
            Assert.Equal("editDelivery EditText \"Leave at gate\"", Device.View(screen, "editDelivery"));
            Assert.Equal("textSE1 EditText \"supplier@metal.example\"", Device.View(screen, "textSE1"));
        }

        [Fact]
        public void SendingGroupsTheFlashingsAndAttachesTheDrawingsPicturesAndPdf()
        {
            using var device = new Device(Device.ServerFiles);
            Order(device);
            string screen = device.Run(@"
                tap btnEmail
                type editOrder Dan
                type textSE1 supplier@metal.example
                type textCCs1 boss@acme.example
                tap btnSendEmail");

            // The last "-- email" block in the transcript is the message just sent.
            string email = screen.Substring(screen.LastIndexOf("-- email"));
            Assert.Contains("To: supplier@metal.example\nCc: boss@acme.example\nSubject: Flashing Order - Job No: J7\n", email);
            // Attachments are the DXF of every record, the picture of each shape used, and the
            // PDF. Each is listed as a full path on its own indented line.
            foreach (string file in new[] { "Jobs/J7/Apron_001.dxf", "Jobs/J7/Apron_002.dxf", "Jobs/J7/Valley_003.dxf",
                "Images/English/Apron_AB.png", "Images/English/Valley_ABX.png", "Temp/ExactFlashing.pdf" })
                Assert.Contains("  " + Device.App + file + "\n", email);
            Assert.Contains("Company Name:Acme Roofing\n", email);
            Assert.Contains("Client Name:Carol\n", email);
            Assert.Contains("Ordered By: Dan\n", email);
            // The body must hold exactly two "Color: Red" lines.
            Assert.Equal(2, email.Split("Color: Red").Length - 1);
            // Cuts out the Apron section, ending at the Valley heading or at the end of the email
            // if the Valley comes first.
            int from = email.IndexOf("Flashing File Name: Apron_AB.png"), to = email.IndexOf("Flashing File Name: Valley_ABX.png");
            string apron = email.Substring(from, to > from ? to - from : email.Length - from);
            // A single separator inside the Apron section shows that both Apron records are
            // grouped under one heading. Their length, count and reference follow in padded
            // columns.
            Assert.Single(apron.Split("-----------").Skip(1));
            Assert.Contains("Length:       2400    Number Off:     2    Reference:        001", apron);
            Assert.Contains("Length:       1200    Number Off:     1    Reference:        002", apron);

            string pdf = string.Concat(PdfPages());
            foreach (string line in new[] { "(Company Name: Acme Roofing)Tj", "(Client Name:  Carol)Tj", "(Flashing Name: Apron)Tj", "(Flashing Name: Valley)Tj",
                "(X:45)Tj", "(Length:       3000    Number Off:     4    Reference:        003)Tj" })
                Assert.Contains(line, pdf);
            Assert.DoesNotContain("No Picture Found", pdf);
            // " Do" is the PDF operator that paints an image object; two of them match the two
            // shape pictures.
            Assert.Equal(2, pdf.Split(" Do").Length - 1);
        }

        [Fact]
        public void ALongOrderGoesOnToASecondPageWithTheFooterOnEach()
        {
            using var device = new Device(null);
            device.Run("tap btnJob\ntype editText1 J8\ntap buttonSave\npress OK");
            // Six minimal records are written straight into the job folder, each with its own
            // colour, so the PDF has more flashings than fit on one page.
            for (int i = 1; i <= 6; i++)
                File.WriteAllText(Device.App + "Jobs/J8/Apron_" + i + ".xml", "<RoofFlashInfo><JobNumber>J8</JobNumber><Color>Colour " + i
                    + "</Color><ImageName>Apron_AB.png</ImageName><FlashingType>Apron</FlashingType><A>1</A><Length>5</Length></RoofFlashInfo>");
            device.Run("tap btnEmail\ntype textSE1 a@b.example\ntap btnSendEmail");

            string[] pages = PdfPages();
            Assert.Equal(2, pages.Length);
            Assert.All(pages, page => Assert.Contains("Copyright", page));
            Assert.Equal(6, pages.Sum(page => page.Split("(Color: Colour").Length - 1));
        }

        [Fact]
        public void WithNoJobSendingAsksForOneAndAMissingClientFileIsReportedAsTheOrderGoes()
        {
            using var device = new Device(null);
            // With no job, sending shows an error and produces no email. "back" then returns to
            // the main menu.
            string screen = device.Run("tap btnEmail\ntype textSE1 s@supplier.example\ntap btnSendEmail\nback");
            Assert.Contains("-- dialog Error: You Need To Create a Job [OK]", screen);
            Assert.DoesNotContain("-- email", screen);
            Assert.Contains("== Exact Flashing", Device.Last(screen));

            device.Run("tap btnJob\ntype editText1 J7\ntap buttonSave\npress OK");
            // The email is still sent after the client file is deleted; the missing file only adds
            // an error dialog.
            File.Delete(Device.App + "Jobs/J7/ProjectInfo/JobNoWithClientInfo.xml");
            screen = device.Run("tap btnEmail\ntype textSE1 s@supplier.example\ntap btnSendEmail");
            Assert.Contains("-- dialog Error: Client File Could Not Be Read [OK]", Device.Last(screen));
            Assert.Contains("Subject: Flashing Order - Job No: J7\n", Device.Last(screen));
        }

        [Fact]
        public void AnAddressWithoutAnAtOrDotSendsNothingAndABadCcIsLeftOff()
        {
            using var device = new Device(null);
            device.Run("tap btnJob\ntype editText1 J7\ntap buttonSave\npress OK");
            // "supplier.example" has no "@", so nothing is sent.
            string screen = device.Run("tap btnEmail\ntype textSE1 supplier.example\ntap btnSendEmail");
            Assert.Contains("-- dialog Error:  Invalid Email Address Check for '.' or '@' symbols [OK]", Device.Last(screen));
            Assert.DoesNotContain("-- email", screen);

            // A CC without "@" is left off, and the Cc line is empty.
            screen = device.Run("tap btnEmail\ntype textSE1 s@supplier.example\ntype textCCs1 nobody\ntap btnSendEmail");
            Assert.Contains("To: s@supplier.example\nCc: \n", screen);
        }
    }
}
