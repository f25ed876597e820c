/*
 * Lays out an A4 printout from three lists of text lines and writes it to a fixed file on external
 * storage. ImagesAndGraphics draws straight on the page with a running baseline that falls from
 * the top: a bold title, company lines in two columns, customer lines, then job lines. In the job
 * lines, prefixes turn a line into a separator rule, a picture or a page-fit check. writeText sets
 * the font on every call, and writeCopyright stamps a footer before each page break and on the
 * last page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using Java.IO;
using iTextSharp.text.pdf.draw;
using Android.OS;
using Android.Content;
using Android.Graphics;
using Android.Content.Res;

namespace RoofFlash
{
    public class CreatePDF
    {
        /// <summary>
        /// Built-in PDF Times fonts in the Windows-1252 encoding, not embedded; every text call
        /// below draws with one of these two.
        /// </summary>
        BaseFont boldFont = BaseFont.CreateFont("Times-Bold", "Cp1252", false);
        BaseFont normalFont = BaseFont.CreateFont("Times-Roman", "Cp1252", false);

        /// <summary>
        /// Nothing is returned, and any exception is caught at the bottom, so the caller gets no
        /// sign of success or failure.
        /// </summary>
        public void ImagesAndGraphics(List<string> CompanyDetailPDF, List<string> CustomerDetailPDF, List<string> JobPDF)
        {
            try
            {
                // FileMode.Create truncates an existing file, so each call replaces the previous
                // printout.
                using (FileStream fs = new FileStream(Android.OS.Environment.ExternalStorageDirectory + "/documents/ExactFlashing/Temp/ExactFlashing.pdf", FileMode.Create))
                {
                    // The title sits at y 792 on an A4 portrait page, 595 by 842 points, with y
                    // measured up from the bottom edge.
                    int pageTop = 792;
                    int pageWidth = 595;
                    int leftMargin = 25;
                    int rightMargin = 25;
                    int topMargin = 30;
                    int bottomMargin = 30;
                    int pictureWidth = 200;
                    int pictureHeight = 96;
                    int pictureX = pageWidth - rightMargin - pictureWidth;
                    int txtHeight = 16;
                    int instructionTxtHeight = 12;
                    int lineSpacing = 14;
                    // setY is the baseline for the next line; it only moves down, except when a
                    // new page resets it.
                    int setY = pageTop;

                    //Create the document
                    iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, leftMargin, rightMargin, topMargin, bottomMargin);

                    //Add the pdf writer
                    PdfWriter writer = PdfWriter.GetInstance(document, fs);

                    //Configure the documents properties
                    document.AddAuthor("Exact Flashing");
                    document.AddCreator("ObvaLor Group Ltd");
                    document.AddKeywords("Exact Flashing");
                    document.AddSubject("Exact Flashing Printout");
                    document.AddTitle("Exact Flashing Printout");

                    //Open the document for editing
                    document.Open();

                    //Add the contents to the document
                    PdfContentByte cb = writer.DirectContent;
                    cb.SetFontAndSize(boldFont, txtHeight);
                    // Text must sit between BeginText and EndText, and PDF allows no lines or
                    // images inside such a block, so every rule and picture below is wrapped in
                    // EndText and BeginText.
                    cb.BeginText();
                    cb.SetTextMatrix(220, pageTop);
                    cb.ShowText("Exact Flashing");

                    cb.SetFontAndSize(normalFont, instructionTxtHeight);
                    cb.EndText();

                    setY = setY - txtHeight;
                    cb.BeginText();
                    // Rows in the company block: half the entries, rounded down, but at least 6;
                    // 10 entries give 5, raised to 6, and 14 give 7.
                    int iPosOfSendDetails = CompanyDetailPDF.Count / 2;
                    if (iPosOfSendDetails < 6)
                    {
                        iPosOfSendDetails = 6;
                    }
                    int iPosOfSendDetails2 = iPosOfSendDetails;

                    //second column
                    int j = CompanyDetailPDF.Count - iPosOfSendDetails;
                    // j is set so the right column ends on the last row, and an entry prints only
                    // once j reaches the row count: with 10 entries and 6 rows, entries 6 to 9
                    // land on rows 2 to 5; with 14 entries and 7 rows, entries 7 to 13 fill rows 0
                    // to 6.
                    for (int i = 0; i < iPosOfSendDetails; i++)
                    {
                        if (i == 0)
                            writeText(cb, CompanyDetailPDF[i], leftMargin, setY, boldFont, instructionTxtHeight);
                        else
                            writeText(cb, CompanyDetailPDF[i], leftMargin, setY, normalFont, instructionTxtHeight);
                        //checking second column
                        if (j >= iPosOfSendDetails2 && j < CompanyDetailPDF.Count)
                        {
                            // ShowTextAligned uses the font writeText just set for this row, so a
                            // right-hand entry on row 0 is bold too.
                            cb.ShowTextAligned(Element.ALIGN_RIGHT, CompanyDetailPDF[j], pageWidth - rightMargin, setY, 0);
                        }
                        j++;
                        setY = setY - lineSpacing;
                    }
                    cb.EndText();
                    // A width of 0 draws the thinnest line the output device can show.
                    cb.SetLineWidth(0f);
                    cb.MoveTo(30f, setY);
                    cb.LineTo(570f, setY);
                    cb.Stroke();
                    setY = setY - lineSpacing;

                    cb.BeginText();
                    for (int i = 0; i < CustomerDetailPDF.Count; i++)
                    {
                        writeText(cb, CustomerDetailPDF[i], leftMargin, setY, normalFont, instructionTxtHeight);
                        setY = setY - lineSpacing;
                        if (i == 0 || i == 1)// extra row to line up with left column
                            setY = setY - lineSpacing;
                    }
                    cb.EndText();
                    cb.SetLineWidth(0f);
                    cb.MoveTo(30f, setY);
                    cb.LineTo(570f, setY);
                    cb.Stroke();
                    setY = setY - lineSpacing;

                    cb.BeginText();
                    for (int i = 0; i < JobPDF.Count; i++)
                    {
                        ///////// New Page if page is nearly over DOWN /////////
                        if (JobPDF[i].StartsWith("Color"))
                        {
                            // A 'Color' line opens a group 40 points lower and estimates its
                            // height at 12 points a line, counting through the next separator, or
                            // Count - i + 1 lines if there is none. At i = 3 with a separator at k
                            // = 10 that is 8 lines, 96 points; if setY is then 120, only 24
                            // remain, under the 30-point margin, so setY is zeroed to force the
                            // break below.
                            setY = setY - 40;
                            int iLineLeft = (JobPDF.Count) - i + 1;
                            for (int k = i + 1; k < JobPDF.Count; k++)
                            {
                                if (JobPDF[k].StartsWith("==============="))
                                {
                                    iLineLeft = k - i + 1;
                                    break;
                                }
                            }
                            if (setY - (iLineLeft * instructionTxtHeight) < bottomMargin)
                            {
                                setY = 0;
                            }
                        }
                        if (setY < bottomMargin)
                        {
                            // The open text block is closed first because the footer opens its
                            // own; the new page starts at 792 - 30 = 762.
                            cb.EndText(); writeCopyright(cb, pageWidth, leftMargin, rightMargin, instructionTxtHeight); document.NewPage(); cb.BeginText();
                            setY = pageTop - topMargin;
                        }
                        // The rule is drawn at setY without lowering it, so the next line's
                        // baseline lies on the rule.
                        if (JobPDF[i].StartsWith("==============="))
                        {
                            cb.EndText();
                            cb.SetLineWidth(0f);
                            cb.MoveTo(30f, setY);
                            cb.LineTo(570f, setY);
                            cb.Stroke();
                            cb.BeginText();
                        }
                        else if (JobPDF[i].StartsWith("Flashing Path: "))
                        {
                            // 15 is the length of the 'Flashing Path: ' prefix; an empty remainder
                            // draws nothing.
                            String picPath = JobPDF[i].Remove(0, 15);//new picture path to be inserted
                            if (picPath.Length > 0)
                            {
                                cb.EndText();
                                try
                                {
                                    // The path is resolved against the current directory first: the library reads a
                                    // relative path as a Windows path.
                                    iTextSharp.text.Image im1 = iTextSharp.text.Image.GetInstance(System.IO.Path.GetFullPath(picPath));
                                    // The picture's lower-left corner goes at setY and it grows 96
                                    // points upward beside earlier lines, so setY is capped at 792
                                    // - 30 - 96 = 666, as happens right after a break at 762; setY
                                    // is not lowered afterwards.
                                    if (setY > pageTop - topMargin - pictureHeight)
                                    {
                                        setY = pageTop - topMargin - pictureHeight;
                                    }
                                    im1.SetAbsolutePosition(pictureX, setY);
                                    im1.ScaleAbsolute(pictureWidth, pictureHeight);
                                    cb.AddImage(im1);
                                }
                                catch
                                {
                                    // Any failure to load or place the picture prints a
                                    // placeholder 12 points above where its bottom edge would be.
                                    cb.BeginText();
                                    writeText(cb, "No Picture Found", pictureX, setY + instructionTxtHeight, normalFont, instructionTxtHeight);
                                    cb.EndText();
                                }
                                cb.BeginText();
                            }
                        }
                        else
                        {
                            writeText(cb, JobPDF[i], leftMargin, setY, normalFont, instructionTxtHeight);
                            setY = setY - lineSpacing;
                        }
                    }
                    
                    // This closing rule and footer belong to the last page only; earlier pages got
                    // their footer at each break.
                    cb.EndText();
                    cb.SetLineWidth(0f);
                    cb.MoveTo(30f, setY);
                    cb.LineTo(570f, setY);
                    cb.Stroke();
                    writeCopyright(cb, pageWidth, leftMargin, rightMargin, instructionTxtHeight);
                    
                    //Close the document-- AND THE PDF GETS WRITTEN
                    document.Close();

                    //Close the writer instance
                    writer.Close();

                    //Always close open file handles
                    fs.Close();
                }
            }
            catch (Exception)
            {
                //error doing the PDF
            }
        }

        /// <summary>
        /// Draws the footer at y 20, inside the 30-point bottom margin, in 10-point type: a notice
        /// on the left and a web address right-aligned at 570. It opens and closes its own text
        /// block, so callers must have ended theirs.
        /// </summary>
        void writeCopyright(PdfContentByte cb, int pageWidth, int leftMargin, int rightMargin, int txtHeight)
        {
            const int y = 20;
            cb.SetFontAndSize(normalFont, 10);
            cb.BeginText();
            cb.SetTextMatrix(leftMargin, y);
            String copyRightMessage = "Copyright © ObvaLor Group Ltd 2014 - All rights reserved";
            cb.ShowText(copyRightMessage);
            cb.ShowTextAligned(Element.ALIGN_RIGHT, "www.sample-vendor.example", pageWidth - rightMargin, y, 0);
            cb.SetFontAndSize(normalFont, txtHeight);
            cb.EndText();
        }

        void writeText(PdfContentByte cb, String Text, int X, int Y, BaseFont font, int Size)
        {
            // The font is set before each line because the content stream keeps the last one, and
            // the right column of the company block relies on that.
            cb.SetFontAndSize(font, Size);
            cb.ShowTextAligned(Element.ALIGN_LEFT, Text, X, Y, 0);
        }
    }
}
