/*
 * Data holders for flashing details with field-by-field comparison. FlashingDims keeps six
 * dimension strings and three parallel lists, and EmailFlash keeps job-wide settings and a list of
 * FlashingDims. Each class's compare checks only some of its fields, so two objects can compare
 * equal while their lists differ.
 */
using System.Collections.Generic;

///   
///   Define a simple class 
///   

namespace RoofFlash
{
    public class EmailDataJoined
    {
        public EmailDataJoined()
        {
        }
    }
    
    /// <summary>
    /// Six dimension strings, plus three lists that AddNoOffLengthRef grows together, so index i in
    /// each list belongs to the same entry.
    /// </summary>
    public class FlashingDims
    {
        public string A;
        public string B;
        public string C;
        public string X;
        public string Y;
        public string Z;
        public List<string> FlashNoOff = new List<string>();
        public List<string> FlashLength = new List<string>();
        public List<string> FlashReference = new List<string>();

        public FlashingDims()
        {
        }

        public FlashingDims(string a, string b, string c, string x, string y, string z)
        {
            A = a; B = b; C = c; X = x; Y = y; Z = z;
        }

        /// <summary>
        /// Adds to all three lists at once; appending to one list alone would misalign them.
        /// </summary>
        public void AddNoOffLengthRef(string flashNoOff, string flashLength, string flashReference)
        {
            FlashNoOff.Add(flashNoOff);
            FlashLength.Add(flashLength);
            FlashReference.Add(flashReference);
        }

        /// <summary>
        /// True when all six dimensions match; the three lists are not compared. String != compares
        /// contents ordinally, and two nulls count as equal.
        /// </summary>
        public bool compare(FlashingDims var)
        {
            // Different Values of Properties
            if (A != var.A)
                return false;
            if (B != var.B)
                return false;
            if (C != var.C)
                return false;
            if (X != var.X)
                return false;
            if (Y != var.Y)
                return false;
            if (Z != var.Z)
                return false;
            return true;

        }
    }

    

    /// <summary>
    /// Settings shared by a set of flashings, with the FlashingDims list that belongs to them.
    /// </summary>
    public class EmailFlash
    {
        
            /// <summary>
            /// Keeps the variable for the Email to Office facility
            /// </summary>
            #region EmailToOfficeOption
            public List<FlashingDims> flashingDims = new List<FlashingDims>();
            public string JobNumber;
            public string Color;
            public string Coating;
            public string Thickeness;
            public string RoofType;
            public string ImageFileName;
            public string ImageFileNameTruncated;
            public string FlashingComment;

        public EmailFlash()
        {

        }


            public EmailFlash(string jobnumber, string color, string coating, string thickness, string roofType, string imageFileName, string imageFileNameTruncated, string flashingComment)
            {
                this.JobNumber = jobnumber;
                this.Color = color;
                this.Coating = coating;
                this.Thickeness = thickness;
                this.RoofType = roofType;
                this.ImageFileName = imageFileName;
                this.ImageFileNameTruncated = imageFileNameTruncated;
                this.FlashingComment = flashingComment;

            }

            /// <summary>
            /// Overwrites the same eight fields as the constructor on an existing object;
            /// flashingDims is left as it is.
            /// </summary>
            public void AddEmailFlash(string jobnumber, string color, string coating, string thickness, string roofType, string imageFileName, string imageFileNameTruncated, string flashingComment)
            {
                this.JobNumber = jobnumber;
                this.Color = color;
                this.Coating = coating;
                this.Thickeness = thickness;
                this.RoofType = roofType;
                this.ImageFileName = imageFileName;
                this.ImageFileNameTruncated = imageFileNameTruncated;
                this.FlashingComment = flashingComment;

            }
            #endregion
            #region CompareClass
            /// <summary>
            /// Checks seven scalar fields; ImageFileNameTruncated and the flashingDims list are
            /// skipped, so objects differing only there compare equal.
            /// </summary>
            public bool compare(EmailFlash var)
            {  // Different Values of Properties



                if (JobNumber != var.JobNumber)
                return false;
            if (Color != var.Color)
                return false;
            if (Coating != var.Coating)
                return false;
            if (Thickeness != var.Thickeness)
                return false;
            if (RoofType != var.RoofType)
                return false;
            if (ImageFileName != var.ImageFileName)
                return false;

            if (FlashingComment != var.FlashingComment)
                return false;
            return true;

            }
            #endregion
        
    }
}
