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
    /// <summary>
    /// Writes the flashing-order PDF to Temp/ExactFlashing.pdf, replacing any earlier file.
    /// </summary>
    public class CreatePDF
    {
        BaseFont f_cb = BaseFont.CreateFont("Times-Bold", "Cp1252", false);//Bold
        BaseFont f_cn = BaseFont.CreateFont("Times-Roman", "Cp1252", false);//Normal

        public void ImagesAndGraphics(List<string> CompanyDetailPDF, List<string> CustomerDetailPDF, List<string> JobPDF)
        {
            try
            {
                using (FileStream fs = new FileStream(Android.OS.Environment.ExternalStorageDirectory + "/documents/ExactFlashing/Temp/ExactFlashing.pdf", FileMode.Create))
                {
                    // Despite its name, 792 is used as the top y coordinate. The page is A4
                    // portrait, 595 by 842 points, with y measured up from the bottom edge.
                    int landscapewidth = 792;
                    int portraitwidth = 595;
                    int leftMargin = 25;
                    int topMargin = 25;
                    int documentLeftMargin = 30;
                    int documentTopMargin = 30;
                    int pictureWidth = 200;
                    int pictureHeight = 96;
                    // Pictures sit right-aligned: 595 - 25 - 200 = 370.
                    int pictureX = portraitwidth - topMargin - pictureWidth;
                    int txtHeight = 16;
                    int instructionTxtHeight = 12;
                    int lineSpacing = 14;
                    int setY = landscapewidth;

                    //Create the document
                    iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, leftMargin, topMargin, documentLeftMargin, documentTopMargin);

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
                    cb.SetFontAndSize(f_cb, txtHeight);
                    cb.BeginText();
                    cb.SetTextMatrix(220, landscapewidth);
                    cb.ShowText("Exact Flashing");

                    cb.SetFontAndSize(f_cn, instructionTxtHeight);
                    cb.EndText();

                    setY = setY - txtHeight;
                    cb.BeginText();
                    // Company lines are split into two columns of at least 6 rows. With 10 lines,
                    // rows 0-5 go on the left and j starts at 4. The j >= 6 check then shows only
                    // lines 6-9 on the right, beside rows 2-5.
                    int iPosOfSendDetails = CompanyDetailPDF.Count / 2;
                    if (iPosOfSendDetails < 6)
                    {
                        iPosOfSendDetails = 6;
                    }
                    int iPosOfSendDetails2 = iPosOfSendDetails;

                    //second column
                    int j = CompanyDetailPDF.Count - iPosOfSendDetails;
                    for (int i = 0; i < iPosOfSendDetails; i++)
                    {
                        if (i == 0)
                            writeText(cb, CompanyDetailPDF[i], leftMargin, setY, f_cb, instructionTxtHeight);
                        else
                            writeText(cb, CompanyDetailPDF[i], leftMargin, setY, f_cn, instructionTxtHeight);
                        //checking second column
                        if (j >= iPosOfSendDetails2 && j < CompanyDetailPDF.Count)
                        {
                            cb.ShowTextAligned(Element.ALIGN_RIGHT, CompanyDetailPDF[j], portraitwidth - topMargin, setY, 0);
                        }
                        j++;
                        setY = setY - lineSpacing;
                    }
                    cb.EndText();
                    cb.SetLineWidth(0f);
                    cb.MoveTo(30f, setY);
                    cb.LineTo(570f, setY);
                    cb.Stroke();
                    setY = setY - lineSpacing;

                    cb.BeginText();
                    for (int i = 0; i < CustomerDetailPDF.Count; i++)
                    {
                        writeText(cb, CustomerDetailPDF[i], leftMargin, setY, f_cn, instructionTxtHeight);
                        setY = setY - lineSpacing;
                        // The first two customer lines get an extra blank row each, to line up
                        // with the company block's spacing.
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
                            setY = setY - 40;
                            // With no later separator, the count runs to the end of the list plus
                            // one.
                            int iLineLeft = (JobPDF.Count) - i + 1;
                            for (int k = i + 1; k < JobPDF.Count; k++)
                            {
                                if (JobPDF[k].StartsWith("==============="))
                                {
                                    iLineLeft = k - i + 1;
                                    break;
                                }
                            }
                            if (setY - (iLineLeft * instructionTxtHeight) < documentTopMargin)
                            {
                                setY = 0;
                            }
                        }
                        if (setY < documentTopMargin)
                        {
                            // The text block must be closed before the footer and the new page,
                            // then reopened, because iTextSharp does not allow BeginText to nest.
                            cb.EndText(); writeCopyright(cb, portraitwidth, leftMargin, topMargin, instructionTxtHeight); document.NewPage(); cb.BeginText();
                            setY = landscapewidth - documentLeftMargin;
                        }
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
                            // 15 is the length of the "Flashing Path: " prefix. An empty path
                            // draws nothing and does not move setY; the image shares the vertical
                            // space with the text lines that follow.
                            String picPath = JobPDF[i].Remove(0, 15);//new picture path to be inserted
                            if (picPath.Length > 0)
                            {
                                cb.EndText();
                                try
                                {
                                    // The path is resolved against the current directory first: the library reads a
                                    // relative path as a Windows path.
                                    iTextSharp.text.Image im1 = iTextSharp.text.Image.GetInstance(System.IO.Path.GetFullPath(picPath));
                                    // Keeps the 96-point picture below the top margin: 792 - 30 -
                                    // 96 = 666.
                                    if (setY > landscapewidth - documentTopMargin - pictureHeight)
                                    {
                                        setY = landscapewidth - documentTopMargin - pictureHeight;
                                    }
                                    im1.SetAbsolutePosition(pictureX, setY);
                                    im1.ScaleAbsolute(pictureWidth, pictureHeight);
                                    cb.AddImage(im1);
                                }
                                catch
                                {
                                    cb.BeginText();
                                    writeText(cb, "No Picture Found", pictureX, setY + instructionTxtHeight, f_cn, instructionTxtHeight);
                                    cb.EndText();
                                }
                                cb.BeginText();
                            }
                        }
                        else
                        {
                            writeText(cb, JobPDF[i], leftMargin, setY, f_cn, instructionTxtHeight);
                            setY = setY - lineSpacing;
                        }
                    }
                    
                    cb.EndText();
                    cb.SetLineWidth(0f);
                    cb.MoveTo(30f, setY);
                    cb.LineTo(570f, setY);
                    cb.Stroke();
                    writeCopyright(cb, portraitwidth, leftMargin, topMargin, instructionTxtHeight);
                    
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
        /// Draws the footer at y 20. It then restores the body font size, because the font setting
        /// carries over to later text.
        /// </summary>
        void writeCopyright(PdfContentByte cb, int pageWidth, int leftMargin, int rightMargin, int txtHeight)
        {
            const int y = 20;
            cb.SetFontAndSize(f_cn, 10);
            cb.BeginText();
            cb.SetTextMatrix(leftMargin, y);
            String copyRightMessage = "Copyright © ObvaLor Group Ltd 2014 - All rights reserved";
            cb.ShowText(copyRightMessage);
            cb.ShowTextAligned(Element.ALIGN_RIGHT, "www.sample-vendor.example", pageWidth - rightMargin, y, 0);
            cb.SetFontAndSize(f_cn, txtHeight);
            cb.EndText();
        }

        void writeText(PdfContentByte cb, String Text, int X, int Y, BaseFont font, int Size)
        {
            cb.SetFontAndSize(font, Size);
            cb.ShowTextAligned(Element.ALIGN_LEFT, Text, X, Y, 0);
        }
    }
}
