/*
 * Lets the user enter the measurements for one roof flashing and saves them as a DXF outline plus
 * an XML record in a job folder on external storage. OnCreate takes one of two paths: with an edit
 * file name it loads that record, fills the boxes and wires a single Save; otherwise StartProgram
 * sets up the new-item screen with Save Another and Save and Return. Every save first puts the
 * output name and template path into static fields, then calls processDXF, which parses the
 * visible boxes, walks the template XML and streams vertices through writeDxf. Only if processDXF
 * set savedSuccessfully does the caller write the XML record and clear the flag. The image file
 * name chosen on the previous screen decides which boxes are shown and which template is used, and
 * the shared static state is reset in OnStop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.IO;
using System.Xml.Serialization;
using Java.IO;
using Android.Graphics;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;

namespace RoofFlash
{
    // this class is being hit 2nd on the select of a flashing from the grid view
    // Create New Flashing Page
    [Activity(Label = "Select Flashing")]
    public class FlashingImages : Activity
    {
        /// <summary>
        /// Static state that outlives any one activity instance, so values stay from one visit to
        /// the next unless ResetValues or a later OnCreate overwrites them.
        /// </summary>
        public class Variables
        {
            /// <summary>
            /// When true, processDXF goes back once a drawing has been written; only the Save and
            /// Return handler sets it in this file, and ResetValues clears it.
            /// </summary>
            public static bool saveAndReturnClicked = false;
            public static bool RunningSearchofEditMode = false;
            public static bool JobNumber = false;
            public static bool TablesTrueFalse = false;
            public static string ImageLineValue = "";
            public static string editTextGeneratedJobNo1stPublic;
            public static int SelectionImages = 0;
            /// <summary>
            /// Image file name picked on the previous screen, for example "Valley_ABX.jpg";
            /// OnCreate copies it from DrawFlashing, and StartProgram and saveAnotherRoutine derive
            /// the display name, the hidden boxes and the template from it.
            /// </summary>
            public static string GridViewImageSelected = "";
            /// <summary>
            /// Name of the XML record being edited; a non-empty value puts OnCreate into edit mode.
            /// ResetValues does not clear it, so it keeps its value until OnCreate copies it again
            /// from editFlash.
            /// </summary>
            public static string FileNameForEditing = "";
            /// <summary>
            /// Job folder that the edited record is read from and written back to; in this file it
            /// is assigned only through JobNumberOnEdit.
            /// </summary>
            public static string JobNumberOnEditForm = "";
            public static string dir;
            public static string EditModeline;
            /// <summary>
            /// Full path that writeDxf opens on its first call for a drawing, so every caller must
            /// set it before calling processDXF.
            /// </summary>
            public static string dxfFilename = "";
            public static int LineNumberValue = 0;
            public static int lineNumber = 0;
            /// <summary>
            /// Counter behind the generated reference; each save attempt increments it before
            /// testing for a free file name. ResetValues leaves it alone, so numbering carries on
            /// across visits within the same process.
            /// </summary>
            public static int ReferenceForFile = 0;
            /// <summary>
            /// Job spinner; its items are the folder names under Jobs, and SelectedItem gives the
            /// folder a new record is saved into.
            /// </summary>
            public static Spinner spinJobNumbers;
            /// <summary>
            /// Set true by processDXF only after the whole drawing has been written and closed; the
            /// caller reads it to decide whether to write the XML record, then sets it back to
            /// false.
            /// </summary>
            public static bool savedSuccessfully = false;
        }
        /// <summary>
        /// Static handles to the current activity's views plus the flags, template path and writer
        /// that processDXF needs; ExecuteValues reassigns the view handles on every OnCreate, so
        /// they always point at the newest instance's views.
        /// </summary>
        public class DefiningEveryThing
        {
            //MENU BAR
            //ONCREATE VARIABLES

            public static ImageView imageApronSoft;
            public static ImageView imageValley;
            public static ImageView imageApex;
            public static ImageView imageRound;
            public static ImageView imageTopHat;
            public static ImageView imageSideApron;
            public static ImageView imageBRV;
            public static ImageView ImageFromFileGridView;
            //OnCreate Variables
            //START - TOP TAB
            public static Button btn_Save;
            public static TextView TextJob;
            public static TextView textTitleVersion;
            public static TextView TextSubTitle;
            public static TextView editTextJob;
            public static ScrollView ScrollView;
            public static ImageView imageFirst;
            public static Button buttonConfirmJob;
            //END - TOP TAB
            //OnCreate Variables
            public static TextView textColor;
            public static TextView textCoating;
            public static TextView textThickness;
            public static TextView textRoofType;
            public static TextView textReference;
            public static TextView textGenerateJobNo;
            public static TextView editTextColor;
            public static TextView editTextCoating;
            public static TextView editTextThickness;
            public static TextView editTextRoofType;
            public static TextView EditTextImageName;
            public static TextView editTextFlashingName;
            public static TextView editTextFlashingComment;
            public static TextView editTextGeneratedJobNo;
            public static TextView textNoOf;
            public static TextView textLength;
            public static TextView textA;
            public static TextView textB;
            public static TextView textC;
            public static TextView textX;
            public static TextView textY;
            public static TextView textZ;
            public static TextView textRef;
            public static TextView editTextNoOf;
            public static TextView editTextLength;
            public static TextView editTextA;
            public static TextView editTextB;
            public static TextView editTextC;
            public static TextView editTextX;
            public static TextView editTextY;
            public static TextView editTextZ;
            public static TextView editTextRef;

            public static View horrizontal;
            public static View horrizontalLineNo2;
            public static Button btnSaveAnother;
            public static Button btnSaveAndReturn;

            /// <summary>
            /// Each flag is true when that box has been hidden because the image name lacks its
            /// letter; processDXF skips a flagged box and its value stays 0 in the drawing.
            /// </summary>
            public static bool A = false;
            public static bool B = false;
            public static bool C = false;
            public static bool X = false;
            public static bool Y = false;
            public static bool Z = false;

            /// <summary>
            /// Template XML for the chosen image; every save path sets it just before calling
            /// processDXF, which opens it with an XmlTextReader.
            /// </summary>
            public static string templatePath = "";

            // needed globally to write DXF files
            public static StreamWriter writeDxf;

            /// <summary>
            /// When true, the Return button on the new-item screen leaves without offering to save;
            /// in this file it is set true only in edit mode and cleared by ResetValues.
            /// </summary>
            public static bool saved = false;
        }

        /// <summary>
        /// Looks up the views of the editFlashing layout and stores them in the static fields. It
        /// has to run after SetContentView, because before that FindViewById has no layout to
        /// search. Fields it does not assign, such as the image views listed first in
        /// DefiningEveryThing, keep whatever they already held.
        /// </summary>
        public void ExecuteValues()
        {
            DefiningEveryThing.ImageFromFileGridView = FindViewById<ImageView>(Resource.Id.imageFlashingGridViewPath);
            DefiningEveryThing.btn_Save = FindViewById<Button>(Resource.Id.Save);

            DefiningEveryThing.TextJob = FindViewById<TextView>(Resource.Id.TextJob);


            DefiningEveryThing.ScrollView = FindViewById<ScrollView>(Resource.Id.ScrollView1_);

            DefiningEveryThing.textTitleVersion = FindViewById<TextView>(Resource.Id.textTitleFlashingFiles);
            DefiningEveryThing.textColor = FindViewById<TextView>(Resource.Id.textColor);
            DefiningEveryThing.textCoating = FindViewById<TextView>(Resource.Id.textCoating);
            DefiningEveryThing.textThickness = FindViewById<TextView>(Resource.Id.textThickness);
            DefiningEveryThing.textRoofType = FindViewById<TextView>(Resource.Id.textRoofType);
            DefiningEveryThing.textReference = FindViewById<TextView>(Resource.Id.textReference);



            DefiningEveryThing.textGenerateJobNo = FindViewById<TextView>(Resource.Id.textGenerateJobNo);
            DefiningEveryThing.editTextColor = FindViewById<TextView>(Resource.Id.editTextColor);
            DefiningEveryThing.editTextCoating = FindViewById<TextView>(Resource.Id.editTextCoating);
            DefiningEveryThing.editTextThickness = FindViewById<TextView>(Resource.Id.editTextThickness);
            DefiningEveryThing.editTextRoofType = FindViewById<TextView>(Resource.Id.editTextRoofType);
            DefiningEveryThing.EditTextImageName = FindViewById<TextView>(Resource.Id.EditTextImageName);
            DefiningEveryThing.editTextFlashingComment = FindViewById<TextView>(Resource.Id.editTextFlashingComment);

            DefiningEveryThing.textNoOf = FindViewById<TextView>(Resource.Id.textNOOF);
            DefiningEveryThing.textLength = FindViewById<TextView>(Resource.Id.textLength);
            DefiningEveryThing.textA = FindViewById<TextView>(Resource.Id.textA);
            DefiningEveryThing.textB = FindViewById<TextView>(Resource.Id.textB);
            DefiningEveryThing.textC = FindViewById<TextView>(Resource.Id.textC);
            DefiningEveryThing.textX = FindViewById<TextView>(Resource.Id.textX);
            DefiningEveryThing.textY = FindViewById<TextView>(Resource.Id.textY);
            DefiningEveryThing.textZ = FindViewById<TextView>(Resource.Id.textZ);
            DefiningEveryThing.textRef = FindViewById<TextView>(Resource.Id.textRef);
            DefiningEveryThing.editTextNoOf = FindViewById<TextView>(Resource.Id.editTextNoOf);
            DefiningEveryThing.editTextLength = FindViewById<TextView>(Resource.Id.editTextLength);
            DefiningEveryThing.editTextA = FindViewById<TextView>(Resource.Id.editTextA);
            DefiningEveryThing.editTextB = FindViewById<TextView>(Resource.Id.editTextB);
            DefiningEveryThing.editTextC = FindViewById<TextView>(Resource.Id.editTextC);
            DefiningEveryThing.editTextX = FindViewById<TextView>(Resource.Id.editTextX);
            DefiningEveryThing.editTextY = FindViewById<TextView>(Resource.Id.editTextY);
            DefiningEveryThing.editTextZ = FindViewById<TextView>(Resource.Id.editTextZ);
            DefiningEveryThing.editTextRef = FindViewById<TextView>(Resource.Id.editTextRef);
            DefiningEveryThing.btnSaveAnother = FindViewById<Button>(Resource.Id.btnSaveAnother);
            DefiningEveryThing.btnSaveAndReturn = FindViewById<Button>(Resource.Id.btnSaveAndReturn);

            // The horrizontal field receives the view whose id is horrizontalLineNo2; the
            // horrizontalLineNo2 field itself is not assigned here.
            DefiningEveryThing.horrizontal = FindViewById<View>(Resource.Id.horrizontalLineNo2);


            Variables.spinJobNumbers = FindViewById<Spinner>(Resource.Id.jobSpinner);
        }
        /// <summary>
        /// Returns the shared flags and strings to their start values so the next visit begins from
        /// defaults; OnStop calls it, and so does the no-job alert before moving to JobEntry. It
        /// leaves GridViewImageSelected, FileNameForEditing, JobNumberOnEditForm, dxfFilename,
        /// savedSuccessfully and ReferenceForFile as they are.
        /// </summary>
        public void ResetValues()
        {
            DefiningEveryThing.A = false;
            DefiningEveryThing.B = false;
            DefiningEveryThing.C = false;
            DefiningEveryThing.X = false;
            DefiningEveryThing.Y = false;
            DefiningEveryThing.Z = false;
            Variables.saveAndReturnClicked = false;
            Variables.RunningSearchofEditMode = false;
            Variables.JobNumber = false;
            Variables.TablesTrueFalse = false;
            Variables.editTextGeneratedJobNo1stPublic = "";
            Variables.SelectionImages = 0;
            Variables.dir = "";
            Variables.EditModeline = "";
            Variables.ImageLineValue = "";
            Variables.LineNumberValue = 0;
            Variables.lineNumber = 0;
            DefiningEveryThing.saved = false;
            // These two lines set flags that belong to the editFlash and DrawFlashing screens;
            // what those flags control is decided on those screens.
            editFlash.GlobalVariables.EditBeenClicked = true;

            DrawFlashing.Variables.GoneThroughSelectingImage = false;
        }
        /// <summary>
        /// Stores the chosen job's position in editFlash's shared state, so the next OnCreate
        /// selects it again through SetSelection, and refills colour, coating, thickness and roof
        /// type from that job's newest record. The stored value is an index, so it names the same
        /// job only while the folder list keeps the same order.
        /// </summary>
        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            //Getting the currect repsective of the dropdown for the
            //TO PICK OUT THE CORRECT ITEM FROM HERE
            editFlash.GlobalVariables.PositionOfJobIDSpinner = Variables.spinJobNumbers.SelectedItemPosition;
            lastInfoTyped();
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The layout must be set before ExecuteValues, since every view lookup searches this
            // layout.
            SetContentView(Resource.Layout.editFlashing);

            // This serializer is captured by the edit-mode Save handler below and used to rewrite
            // the record.
            XmlSerializer serialization = new XmlSerializer(typeof(RoofFlashInfo));
            //take the selected image file name
            Variables.GridViewImageSelected = DrawFlashing.Variables.SelectedFileName;
            //top labels on the form

            ExecuteValues();


            // The trial value changes only the title text; the rest of the screen behaves the
            // same.
            if (Activity1.iTrial == 1)
            {
                DefiningEveryThing.textTitleVersion.Text = "Exact Flashing Trial";

            }
            // A non-empty name here, taken from the editFlash screen's shared state, selects edit
            // mode; a null or empty name falls through to StartProgram.
            Variables.FileNameForEditing = editFlash.GlobalVariables.FileNameToEdit;




            // Edit mode loads the saved record into the boxes, hides the boxes the image name
            // lacks, locks the job spinner and wires a single Save that rewrites both the DXF and
            // the record in place. It returns early, so StartProgram never runs and the new-item
            // handlers and the spinner's ItemSelected handler are not attached.
            if (Variables.FileNameForEditing != "" && Variables.FileNameForEditing != null)
            {
                //just so that there is a nicer feel to this - it prevents the final messagebox popping up, when a blank form is in the edit form
                DefiningEveryThing.saved = true;

                Button btnReturn = FindViewById<Button>(Resource.Id.btnReturn); //is returned in the blue tab at the left
                // In edit mode Return goes straight to Activity1, without the unsaved-work prompt
                // that StartProgram wires for new items.
                btnReturn.Click += (sender, e) =>
                {
                    StartActivity(typeof(Activity1));
                };
                // Only one save button is offered while editing: Save and Return is hidden, and
                // Save Another is relabelled and given the edit-mode handler below.
                DefiningEveryThing.btnSaveAndReturn.Visibility = ViewStates.Gone;
                DefiningEveryThing.btnSaveAnother.Text = "Save";

                XmlSerializer serialization2 = new XmlSerializer(typeof(RoofFlashInfo));
                // The record path is Jobs/<JobNumberOnEditForm>/<FileNameForEditing> under
                // external storage, so JobNumberOnEdit must have been called before this screen
                // opens in edit mode.
                StreamReader reader = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/" + Variables.JobNumberOnEditForm + "/" + Variables.FileNameForEditing);
                
                RoofFlashInfo roofInfo = new RoofFlashInfo();
                // The boxes receive the stored strings unchanged; the image name box filled here
                // is overwritten further down by the name derived from ImageName.
                roofInfo = (RoofFlashInfo)serialization2.Deserialize(reader);
                
                DefiningEveryThing.editTextA.Text = roofInfo.A;
                DefiningEveryThing.editTextB.Text = roofInfo.B;
                DefiningEveryThing.editTextC.Text = roofInfo.C;
                DefiningEveryThing.editTextX.Text = roofInfo.X;
                DefiningEveryThing.editTextY.Text = roofInfo.Y;
                DefiningEveryThing.editTextZ.Text = roofInfo.Z;
                DefiningEveryThing.editTextCoating.Text = roofInfo.Coating;
                DefiningEveryThing.editTextColor.Text = roofInfo.Color;
                DefiningEveryThing.editTextThickness.Text = roofInfo.Thickness;
                DefiningEveryThing.editTextRoofType.Text = roofInfo.RoofType;
                DefiningEveryThing.EditTextImageName.Text = roofInfo.FlashingType;

                DefiningEveryThing.editTextLength.Text = roofInfo.Length;
                DefiningEveryThing.editTextRef.Text = roofInfo.Reference;
                DefiningEveryThing.editTextFlashingComment.Text = roofInfo.FlashingComment;
                DefiningEveryThing.editTextNoOf.Text = roofInfo.NumberOf;

                reader.Close();

                XmlSerializer serializationComp = new XmlSerializer(typeof(CompanyManagementInfo));

                string imageFolder = "";

                CompanyManagementInfo companyInfo = new CompanyManagementInfo();
                // An unreadable company file is deleted and English is used instead, for the
                // image folder, the template and, in processDXF, the boxes.
                StreamReader readerComp = null;
                try
                {

                    readerComp = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
                    companyInfo = (CompanyManagementInfo)serializationComp.Deserialize(readerComp);
                    readerComp.Close();
                    // The image folder follows the company's unit of measure: Images/<UOM>/ inside
                    // the app's documents folder on external storage.
                    imageFolder = Android.OS.Environment.ExternalStorageDirectory.Path;
                    imageFolder = imageFolder + "/documents/ExactFlashing/Images/" + companyInfo.UOM + "/";
                }
                catch
                {
                    //delete the unreadable company info and fall back to the English images
                    if (readerComp != null)
                        readerComp.Close();
                    companyInfo.UOM = "English";
                    if (System.IO.File.Exists(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml"))
                    {
                        System.IO.File.Delete(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
                    }
                    imageFolder = Android.OS.Environment.ExternalStorageDirectory.Path;
                    imageFolder = imageFolder + "/documents/ExactFlashing/Images/" + "English" + "/";
                }

                DirectoryInfo dir = new DirectoryInfo(imageFolder);
                // for some reason this ImageName = somename_somenumber.jpg, not just somename.jpg
                string path = System.IO.Path.Combine(imageFolder, roofInfo.ImageName);
                // The picture is decoded from the unit's image folder; if the file is missing
                // BitmapFactory returns null and the image view is cleared rather than left
                // showing an old picture.
                var imgFile = new Java.IO.File(path);
                Bitmap imageBit = BitmapFactory.DecodeFile(imgFile.AbsolutePath);
                DefiningEveryThing.ImageFromFileGridView.SetImageBitmap(imageBit);

                // Populate the job with list of files
                List<string> spinnerArray = new List<string>();
                // IMPORT THE DIRECTORY
                DirectoryInfo d = new DirectoryInfo(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/");
                // Each top-level folder under Jobs becomes one spinner entry, shown by its folder
                // name.
                foreach (var fileJob in d.GetDirectories("*.*", SearchOption.TopDirectoryOnly))
                {
                    spinnerArray.Add(fileJob.Name);
                }
                ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, spinnerArray);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                Variables.spinJobNumbers.Adapter = adapter;
                 

                // With ImageName "Valley_ABX.jpg" the last underscore is at index 6, so the
                // display name is "Valley" and boxLetters is "ABX" once the final four characters
                // ".jpg" are cut. With "Apex.jpg" there is no underscore, the name is "Apex" and
                // every box stays visible.
                string imageFileName = roofInfo.ImageName;
                string imageFileNameTruncated = "";
                string boxLetters = "";
                int underscoreIndex = imageFileName.LastIndexOf("_");
                string imageFileNameTruncatedForXML = imageFileName.Substring(0, imageFileName.Length - 3);
                if (underscoreIndex >= 0)
                {
                    imageFileNameTruncated = imageFileName.Substring(0, underscoreIndex);
                    boxLetters = imageFileName.Substring(underscoreIndex + 1);
                    boxLetters = boxLetters.Substring(0, boxLetters.Length - 4);
                }
                else
                {
                    imageFileNameTruncated = imageFileName.Substring(0, imageFileName.Length - 4);
                    boxLetters = "";
                }
                DefiningEveryThing.EditTextImageName.Text = imageFileNameTruncated;


                //REMOVE THE EDIT FIELDS IF ITS NOT REQUIRED - ONLY IF ITS ,CF , OK 
                try
                {
                    // Each box whose letter is missing from boxLetters is hidden together with its
                    // label and flagged, so processDXF skips it; "ABX" hides C, Y and Z. The
                    // underscoreIndex test keeps every box when the name has no underscore at all.
                    if (!boxLetters.Contains("A") && underscoreIndex >= 0)
                    {

                        DefiningEveryThing.editTextA.Visibility = ViewStates.Gone;
                        DefiningEveryThing.textA.Visibility = ViewStates.Gone;
                        DefiningEveryThing.A = true;
                    }
                    if (!boxLetters.Contains("B") && underscoreIndex >= 0)
                    {
                        DefiningEveryThing.editTextB.Visibility = ViewStates.Gone;
                        DefiningEveryThing.textB.Visibility = ViewStates.Gone;
                        DefiningEveryThing.B = true;
                    }
                    if (!boxLetters.Contains("C") && underscoreIndex >= 0)
                    {
                        DefiningEveryThing.editTextC.Visibility = ViewStates.Gone;
                        DefiningEveryThing.textC.Visibility = ViewStates.Gone;
                        DefiningEveryThing.C = true;
                    }

                    if (!boxLetters.Contains("X") && underscoreIndex >= 0)
                    {
                        DefiningEveryThing.editTextX.Visibility = ViewStates.Gone;
                        DefiningEveryThing.textX.Visibility = ViewStates.Gone;
                        DefiningEveryThing.X = true;
                    }

                    if (!boxLetters.Contains("Y") && underscoreIndex >= 0)
                    {
                        DefiningEveryThing.editTextY.Visibility = ViewStates.Gone;
                        DefiningEveryThing.textY.Visibility = ViewStates.Gone;
                        DefiningEveryThing.Y = true;
                    }
                    if (!boxLetters.Contains("Z") && underscoreIndex >= 0)
                    {
                        DefiningEveryThing.editTextZ.Visibility = ViewStates.Gone;
                        DefiningEveryThing.textZ.Visibility = ViewStates.Gone;
                        DefiningEveryThing.Z = true;
                    }
                }
                catch
                {
                    //stop the crash if the image name is different from the expected, normal operation
                }
                //set the id of the spinner
                Variables.spinJobNumbers.SetSelection(editFlash.GlobalVariables.PositionOfJobIDSpinner); //this is static from the editFlash form

                //def has to disable the spinner at this stage 
                Variables.spinJobNumbers.Enabled = false;
                //this is the save button for editing an existing file
                DefiningEveryThing.btnSaveAnother.Click += (sender, e) =>
                {
                    // Edit-mode Save derives the DXF name from the record name, so
                    // "Valley_R001.xml" becomes "Valley_R001.dxf" in the same job folder, and the
                    // template from the image name, so "Valley_ABX.jpg" becomes "Valley_ABX.xml"
                    // in the unit's image folder. It then runs processDXF and rewrites the record
                    // only if a drawing was made.
                    string templateFileName = "";
                    string DXFfilename = "";

                    DXFfilename = Variables.FileNameForEditing.Substring(0, Variables.FileNameForEditing.Length - 3);
                    DXFfilename += "dxf";

                    if (Variables.FileNameForEditing != null)
                    {
                        string dirPath = Android.OS.Environment.ExternalStorageDirectory.Path;
                        string xmlPath = System.IO.Path.Combine(dirPath + "/documents/ExactFlashing/Jobs/" + Variables.JobNumberOnEditForm + "/", Variables.FileNameForEditing);

                        // Both paths are fixed before processDXF runs, because writeDxf opens
                        // dxfFilename on its first call and processDXF reads templatePath to walk
                        // the outline.
                        Variables.dxfFilename = System.IO.Path.Combine(dirPath + "/documents/ExactFlashing/Jobs/" + Variables.JobNumberOnEditForm + "/", DXFfilename);

                        templateFileName = imageFileName.Substring(0, imageFileName.Length - 3);
                        templateFileName += "xml";

                        DefiningEveryThing.templatePath = System.IO.Path.Combine(dirPath + "/documents/ExactFlashing/Images/" + companyInfo.UOM + "/", templateFileName);

                        //CALL THE DXF FILE NOW 
                        processDXF();

                        // The record is overwritten only once its drawing has been made, and the flag
                        // is consumed here, as on the new-item screen.
                        if (Variables.savedSuccessfully == true)
                        {
                            // The record's job field comes from the spinner's selected item, which
                            // was set from the saved position and then locked, while the file
                            // itself is written to the JobNumberOnEditForm folder.
                            RoofFlashInfo roofInfoEdited = new RoofFlashInfo(Variables.spinJobNumbers.SelectedItem.ToString() //mostly what had to change
                                                    , DefiningEveryThing.editTextColor.Text, DefiningEveryThing.editTextCoating.Text, DefiningEveryThing.editTextThickness.Text
                                                    , DefiningEveryThing.editTextRoofType.Text
                                                    , imageFileName  // loaded in on create files
                                                    , imageFileNameTruncated  // loaded in on create files

                                                    , DefiningEveryThing.editTextFlashingComment.Text

                                                    , DefiningEveryThing.editTextA.Text
                                                    , DefiningEveryThing.editTextB.Text, DefiningEveryThing.editTextC.Text, DefiningEveryThing.editTextX.Text, DefiningEveryThing.editTextY.Text
                                                    , DefiningEveryThing.editTextZ.Text
                                                    , DefiningEveryThing.editTextLength.Text
                                                    , DefiningEveryThing.editTextNoOf.Text
                                                    , DefiningEveryThing.editTextRef.Text);

                            StreamWriter XMLFile;
                            XMLFile = new StreamWriter(xmlPath, false); // false here is overwritten the contents of the file
                                                                        //true here is add to the end of the file
                            serialization.Serialize(XMLFile, roofInfoEdited);
                            XMLFile.Close();

                            Variables.savedSuccessfully = false;

                            DefiningEveryThing.editTextLength.RequestFocus();
                            // processDXF has already shown its own success message; pressing OK on
                            // this second one goes back to the previous screen.
                            new Android.App.AlertDialog.Builder(this).SetTitle("Information").SetMessage("Saved Successfully").SetPositiveButton("OK", (ss, es) =>
                            {
                                OnBackPressed();
                            }).Show();
                        }
                        else if (Variables.savedSuccessfully == false)
                        {
                            // Reached both after a box error, which processDXF has already
                            // reported for that box, and when no visible box held any text, in
                            // which case no drawing was written at all.
                            new Android.App.AlertDialog.Builder(this).SetTitle("Error").SetMessage("Input Error in the One or more of the Text Boxes").SetPositiveButton("OK", (s, ev) => { }).Show();
                        }
                    }


                };




                return; // to stop the next layer being hit 
            }


            //trying to keep the defining around buttons here 
            StartProgram();

        }

        //STATIC METHOD TO RETURN THE JOB parameter
        public static string JobNumberOnEdit(string JobNoEditForm)
        {
            // Stores the job folder for the next edit and echoes it back; OnCreate builds the
            // edited record's path from this value, so it has to be set before the screen opens in
            // edit mode.
            Variables.JobNumberOnEditForm = JobNoEditForm;
            return Variables.JobNumberOnEditForm;
        }
        /// <summary>
        /// New-item setup: wires Return with an unsaved-work prompt, derives the display name and
        /// visible boxes from GridViewImageSelected, shows the image, fills and restores the job
        /// spinner, pre-fills the material boxes and attaches both save handlers. The handlers
        /// capture the local names and companyInfo computed here, so they keep using the image
        /// chosen when the screen was created.
        /// </summary>
        public void StartProgram()
        {
            Button button = FindViewById<Button>(Resource.Id.btnReturn);
            button.Click += (sender, e) =>//does X off the blue bar on the left
            {
                // Only Length and No Off count as unsaved work; other boxes can hold text without
                // a prompt. After a successful Save Another both are cleared, so Return then
                // leaves directly.
                if (DefiningEveryThing.editTextLength.Text != "" || DefiningEveryThing.editTextNoOf.Text != "")
                {
                    if (DefiningEveryThing.saved != true)
                    {
                        // Yes saves through saveAnotherRoutine and then leaves whatever the
                        // outcome of the save; No leaves without saving anything.
                        new Android.App.AlertDialog.Builder(this).SetTitle("Warning").SetMessage("Length or No Off is Not Blank Would you like to save").SetPositiveButton("Yes", (Sender, args) =>
                        {
                            saveAnotherRoutine();
                            StartActivity(typeof(Activity1));
                        })
                            .SetNegativeButton("No", (Sender, args) =>
                            {
                        //nothing and the redirect of form here 
                        StartActivity(typeof(Activity1));
                    })

                            .Show(); // need to save here
                    }
                    else if (DefiningEveryThing.saved)
                    {
                        StartActivity(typeof(Activity1));
                    }
                }
                else
                {
                    StartActivity(typeof(Activity1));
                }

            };

            // Same split as edit mode: "Valley_ABX.jpg" gives the name "Valley", boxLetters "ABX"
            // and the template stem "Valley_ABX.", to which "xml" is appended when saving.
            string imageFileName = Variables.GridViewImageSelected;
            string imageFileNameTruncated = ""; // ie without the comment file or 2 in it
            string imageFileNameTruncatedForXML = "";
            imageFileNameTruncatedForXML = imageFileName.Substring(0, imageFileName.Length - 3);
            string boxLetters = "";
            //check for the A B C D etc
            int underscoreIndex = imageFileName.LastIndexOf("_");
            if (underscoreIndex >= 0)
            {
                imageFileNameTruncated = imageFileName.Substring(0, underscoreIndex);
                boxLetters = imageFileName.Substring(underscoreIndex + 1);
                boxLetters = boxLetters.Substring(0, boxLetters.Length - 4);
            }
            else
            {
                imageFileNameTruncated = imageFileName.Substring(0, imageFileName.Length - 4);
                boxLetters = "";
            }

            DefiningEveryThing.EditTextImageName.Text = imageFileNameTruncated;

            // Hides the boxes whose letter is absent from the image name; the flags set here tell
            // processDXF which boxes to skip when it parses values.
            try
            {
                if (!boxLetters.Contains("A") && underscoreIndex >= 0)
                {

                    DefiningEveryThing.editTextA.Visibility = ViewStates.Gone;
                    DefiningEveryThing.textA.Visibility = ViewStates.Gone;
                    DefiningEveryThing.A = true;
                }
                if (!boxLetters.Contains("B") && underscoreIndex >= 0)
                {
                    DefiningEveryThing.editTextB.Visibility = ViewStates.Gone;
                    DefiningEveryThing.textB.Visibility = ViewStates.Gone;
                    DefiningEveryThing.B = true;
                }
                if (!boxLetters.Contains("C") && underscoreIndex >= 0)
                {
                    DefiningEveryThing.editTextC.Visibility = ViewStates.Gone;
                    DefiningEveryThing.textC.Visibility = ViewStates.Gone;
                    DefiningEveryThing.C = true;
                }

                if (!boxLetters.Contains("X") && underscoreIndex >= 0)
                {
                    DefiningEveryThing.editTextX.Visibility = ViewStates.Gone;
                    DefiningEveryThing.textX.Visibility = ViewStates.Gone;
                    DefiningEveryThing.X = true;
                }

                if (!boxLetters.Contains("Y") && underscoreIndex >= 0)
                {
                    DefiningEveryThing.editTextY.Visibility = ViewStates.Gone;
                    DefiningEveryThing.textY.Visibility = ViewStates.Gone;
                    DefiningEveryThing.Y = true;
                }
                if (!boxLetters.Contains("Z") && underscoreIndex >= 0)
                {
                    DefiningEveryThing.editTextZ.Visibility = ViewStates.Gone;
                    DefiningEveryThing.textZ.Visibility = ViewStates.Gone;
                    DefiningEveryThing.Z = true;
                }
            }
            catch
            {
                //nothing 
            }

            XmlSerializer serialization = new XmlSerializer(typeof(RoofFlashInfo));



            TextView textTitleFlashingFiles = FindViewById<TextView>(Resource.Id.textTitleFlashingFiles);
            textTitleFlashingFiles.TextSize = 28;



            CompanyManagementInfo companyInfo = new CompanyManagementInfo();

            XmlSerializer serializationComp = new XmlSerializer(typeof(CompanyManagementInfo));

            // CompanyManagementInfo

            StreamReader reader = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
            // The unit read here picks the image folder and, inside each save handler, the
            // template folder; processDXF reads the company file again on every call.
            companyInfo = (CompanyManagementInfo)serializationComp.Deserialize(reader);
            reader.Close();


            string imageFolder = Android.OS.Environment.ExternalStorageDirectory.Path;
			 imageFolder = imageFolder + "/documents/ExactFlashing/Images/" + companyInfo.UOM + "/";


            DirectoryInfo imageDir = new DirectoryInfo(imageFolder);
            // The folder is scanned for an exact name match, so a selected name that is not
            // present leaves the image view unchanged.
            foreach (var file in imageDir.GetFiles("*.*", SearchOption.TopDirectoryOnly))
            {
                if (file.Name == Variables.GridViewImageSelected)  //this is how it gets the correct image from the image list form
                {

                    string path = System.IO.Path.Combine(imageFolder, Variables.GridViewImageSelected);
                    var imgFile = new Java.IO.File(path);
                    Bitmap imageBit = BitmapFactory.DecodeFile(imgFile.AbsolutePath);
                    DefiningEveryThing.ImageFromFileGridView.SetImageBitmap(imageBit);

                }
            }

            // Populate the job with list of files
            List<string> spinnerArray = new List<string>();
            // IMPORT THE DIRECTORY
            DirectoryInfo d = new DirectoryInfo(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/");//ie the folders 
            // Each job folder becomes one spinner entry, as in edit mode; the saved position below
            // indexes into this list.
            foreach (var fileJob in d.GetDirectories("*.*", SearchOption.TopDirectoryOnly))
            {
                spinnerArray.Add(fileJob.Name);
            }
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, spinnerArray);

            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Variables.spinJobNumbers.Adapter = adapter;

            // With no job folders there is nothing to save into, so a non-cancellable alert sends
            // the user to JobEntry after resetting the shared state. Setup carries on meanwhile;
            // lastInfoTyped then meets a null selected item and its catch blanks the four material
            // boxes.
            if (Variables.spinJobNumbers.Count == 0)
            {
                //moved off the flashing main page here 27-01-18
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle("Error");
                alert.SetMessage("You Need To Create a Job");
                alert.SetPositiveButton("Ok", (senderAlert, args) =>
                {
                    ResetValues();
                    StartActivity(typeof(JobEntry));
                });
                alert.SetCancelable(false);
                alert.Show();

            }

            //Getting the currect repsective of the dropdown for the
            //TO PICK OUT THE CORRECT ITEM FROM HERE
            Variables.spinJobNumbers.SetSelection(editFlash.GlobalVariables.PositionOfJobIDSpinner); //this is static from the editFlash form
            // lastInfoTyped is also called directly below, so the material boxes are filled for
            // the restored job without relying on this event firing.
            Variables.spinJobNumbers.ItemSelected += spinner_ItemSelected;
            //needs to be here once the people have been loaded in
            //colour , coating fromthe last saved file
            lastInfoTyped();

            // Save Another builds a free reference, writes the drawing and then the record, and
            // clears Ref, Length and No Off for the next piece while keeping the material boxes
            // and the chosen job.
            Button btnSave = FindViewById<Button>(Resource.Id.btnSaveAnother);
            btnSave.Click += (sender, e) =>
            {
                string referencePrefix = "";
                string xmlPath = "";
                string referenceNumber = "";

                // Whatever text is in Ref becomes a prefix for the generated number; an empty box
                // gives a bare number such as "001".
                if (DefiningEveryThing.editTextRef.Text != "")
                {
                    referencePrefix = DefiningEveryThing.editTextRef.Text;
                }

                string dir = Android.OS.Environment.ExternalStorageDirectory.Path;
                // The documents folders are created if absent so that later directory and file
                // calls have a parent to work in.
                if (!Directory.Exists(dir + "/documents/"))
                {
                    Directory.CreateDirectory(dir + "/documents/");
                    //if need be create the corresponding folders of documents/exact flashings
                }
                if (!Directory.Exists(dir + "/documents/ExactFlashing/"))
                {
                    Directory.CreateDirectory(dir + "/documents/ExactFlashing/");
                }


                // global start number is int Variables.ReferenceForFile

                do//this is the reference number setting - its called when being saved, as it is saved
                {
                    //This is a do while loop, and what it does is tests if the file exists -if not it saves it if it does the start number goes up one 
                    Variables.ReferenceForFile += 1;
                    // The counter is padded to three digits: 1 becomes "001", 42 becomes "042",
                    // 1234 stays "1234". With prefix "R" and the counter at 0, the first try is
                    // "Valley_R001.xml"; if that file exists the loop moves on to R002, and so on
                    // until a free name is found.
                    referenceNumber = System.Convert.ToString(Variables.ReferenceForFile);
                    if (referenceNumber.Length == 1)
                    {
                        referenceNumber = "00" + referenceNumber;
                    }
                    if (referenceNumber.Length == 2)
                    {
                        referenceNumber = "0" + referenceNumber;
                    }

                    DefiningEveryThing.editTextRef.Text = referencePrefix + referenceNumber;
                    // Only the XML name is tested for a clash; the DXF name is kept in step so
                    // both files share the same stem.
                    xmlPath = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Jobs/" + Variables.spinJobNumbers.SelectedItem.ToString(), imageFileNameTruncated + "_" + DefiningEveryThing.editTextRef.Text + ".xml");
                    Variables.dxfFilename = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Jobs/" + Variables.spinJobNumbers.SelectedItem.ToString(), imageFileNameTruncated + "_" + DefiningEveryThing.editTextRef.Text + ".dxf");
                }
                while (System.IO.File.Exists(xmlPath));
                //END

                xmlPath = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Jobs/" + Variables.spinJobNumbers.SelectedItem.ToString(), imageFileNameTruncated + "_" + DefiningEveryThing.editTextRef.Text + ".xml");

                string dirPath = Android.OS.Environment.ExternalStorageDirectory.Path;
                string path = System.IO.Path.Combine(dirPath + "/documents/ExactFlashing/Jobs/", Variables.spinJobNumbers.SelectedItem.ToString());
                // The job folder is created if it is missing; Directory.CreateDirectory does
                // nothing when the folder already exists.
                Directory.CreateDirectory(path);

                // The template name is the image stem plus "xml", for example "Valley_ABX."
                // becomes "Valley_ABX.xml" in the unit's image folder.
                DefiningEveryThing.templatePath = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Images/" + companyInfo.UOM + "/", imageFileNameTruncatedForXML + "xml");

                //CALL THE DXF FILE NOW 
                processDXF();
                //end of process

                //only then the save of the details happens
                if (Variables.savedSuccessfully == true)
                {
                    // The record stores the job, material boxes, full and short image names,
                    // comment, all six box texts as cleaned by processDXF, length, count and the
                    // generated reference.
                    RoofFlashInfo roofInfo = new RoofFlashInfo(Variables.spinJobNumbers.SelectedItem.ToString() //mostly what had to change
                                            , DefiningEveryThing.editTextColor.Text, DefiningEveryThing.editTextCoating.Text, DefiningEveryThing.editTextThickness.Text
                                            , DefiningEveryThing.editTextRoofType.Text
                                            , imageFileName  // loaded in on create files
                                            , imageFileNameTruncated  // loaded in on create files

                                            , DefiningEveryThing.editTextFlashingComment.Text

                                            , DefiningEveryThing.editTextA.Text
                                            , DefiningEveryThing.editTextB.Text, DefiningEveryThing.editTextC.Text, DefiningEveryThing.editTextX.Text, DefiningEveryThing.editTextY.Text
                                            , DefiningEveryThing.editTextZ.Text
                                            , DefiningEveryThing.editTextLength.Text
                                            , DefiningEveryThing.editTextNoOf.Text
                                            , DefiningEveryThing.editTextRef.Text);

                    StreamWriter XMLFile;
                    XMLFile = new StreamWriter(xmlPath);
                    serialization.Serialize(XMLFile, roofInfo);
                    XMLFile.Close();
                    Variables.savedSuccessfully = false;

                    // Ref, Length and No Off are cleared so the next piece starts blank and gets a
                    // fresh reference; colour, coating, thickness and roof type stay as typed.
                    DefiningEveryThing.editTextRef.Text = "";
                    DefiningEveryThing.editTextLength.Text = "";
                    DefiningEveryThing.editTextNoOf.Text = "";
                }
                else if (Variables.savedSuccessfully == false)
                {
                    //except if the DXF file does not work
                    // Nothing was saved, so the boxes keep what was typed, Ref its typed prefix.
                    DefiningEveryThing.editTextRef.Text = referencePrefix;
                    new Android.App.AlertDialog.Builder(this).SetTitle("Error").SetMessage("Input Error in the One or more of the Text Boxes").SetPositiveButton("OK", (s, ev) => { }).Show();
                }
            };//end of save



            // Save and Return works like Save Another but sets saveAndReturnClicked, so processDXF
            // goes back after making a drawing; the record is still written afterwards, because
            // the handler keeps running once processDXF returns.
            Button btn = FindViewById<Button>(Resource.Id.btnSaveAndReturn);
            btn.Click += (sender, e) =>
            {
                // In edit mode this button is hidden, so this first branch is reached only
                // if FileNameForEditing is still set from an earlier visit.
                if (Variables.FileNameForEditing != null && Variables.FileNameForEditing != "")
                {
                    string dir = Android.OS.Environment.ExternalStorageDirectory.Path;
                    string path = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Jobs/" + Variables.JobNumberOnEditForm + "/" + Variables.FileNameForEditing);


                    DefiningEveryThing.templatePath = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Images/" + companyInfo.UOM + "/", imageFileNameTruncatedForXML + "xml");

                    string DXFfilename = "";
                    // Builds the drawing name beside the record with an upper-case extension, so
                    // "Valley_R001.xml" becomes "Valley_R001.DXF".
                    DXFfilename = Variables.FileNameForEditing.Substring(0, Variables.FileNameForEditing.Length - 3);

                    DXFfilename += "DXF";
                    Variables.dxfFilename = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Jobs/" + Variables.JobNumberOnEditForm + "/" + DXFfilename);

                    Variables.saveAndReturnClicked = true;
                    //CALL THE DXF FILE NOW 
                    processDXF();


                    if (Variables.savedSuccessfully == true)
                    {
                        RoofFlashInfo roofInfo = new RoofFlashInfo(Variables.spinJobNumbers.SelectedItem.ToString() //mostly what had to change
                                                , DefiningEveryThing.editTextColor.Text, DefiningEveryThing.editTextCoating.Text, DefiningEveryThing.editTextThickness.Text
                                                , DefiningEveryThing.editTextRoofType.Text
                                                , imageFileName  // loaded in on create files
                                                , imageFileNameTruncated  // loaded in on create files

                                                , DefiningEveryThing.editTextFlashingComment.Text

                                                , DefiningEveryThing.editTextA.Text
                                                , DefiningEveryThing.editTextB.Text, DefiningEveryThing.editTextC.Text, DefiningEveryThing.editTextX.Text, DefiningEveryThing.editTextY.Text
                                                , DefiningEveryThing.editTextZ.Text
                                                , DefiningEveryThing.editTextLength.Text
                                                , DefiningEveryThing.editTextNoOf.Text
                                                , DefiningEveryThing.editTextRef.Text);

                        StreamWriter XMLFile;
                        XMLFile = new StreamWriter(path, false); // false here is overwritten the contents of the file
                                                                //true here is add to the end of the file
                        serialization.Serialize(XMLFile, roofInfo);
                        XMLFile.Close();
                        Variables.savedSuccessfully = false;
                    }
                }
                else
                {
                    // Same reference search as Save Another. Unlike that handler this branch
                    // neither creates the documents folders nor clears the boxes, since a
                    // successful drawing sends the screen back anyway.
                    string referencePrefix = "";
                    string referenceNumber = "";

                    if (DefiningEveryThing.editTextRef.Text != "")
                    {
                        referencePrefix = DefiningEveryThing.editTextRef.Text;
                    }

                    // global start number is int Variables.ReferenceForFile


                    string dir = Android.OS.Environment.ExternalStorageDirectory.Path;

                    DefiningEveryThing.templatePath = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Images/" + companyInfo.UOM + "/", imageFileNameTruncatedForXML + "xml");


                    string xmlPath = "";
                    do//this is the reference number setting - its called when being saved, as it is saved
                    {
                        //tests if the file exists -if not it saves it if it does the start number goes up one 
                        Variables.ReferenceForFile += 1;
                        referenceNumber = System.Convert.ToString(Variables.ReferenceForFile);
                        if (referenceNumber.Length == 1)
                        {
                            referenceNumber = "00" + referenceNumber;
                        }
                        if (referenceNumber.Length == 2)
                        {
                            referenceNumber = "0" + referenceNumber;
                        }
                        DefiningEveryThing.editTextRef.Text = referencePrefix + referenceNumber;
                        xmlPath = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Jobs/" + Variables.spinJobNumbers.SelectedItem.ToString(), imageFileNameTruncated + "_" + DefiningEveryThing.editTextRef.Text + ".xml");
                        Variables.dxfFilename = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Jobs/" + Variables.spinJobNumbers.SelectedItem.ToString(), imageFileNameTruncated + "_" + DefiningEveryThing.editTextRef.Text + ".dxf");

                    }
                    while (System.IO.File.Exists(xmlPath));
                    //END - HERE


                    Variables.saveAndReturnClicked = true;
                    //CALL THE DXF FILE NOW 
                    processDXF();
                    //end of process

                    //only then the save of the details happens
                    if (Variables.savedSuccessfully == true)
                    {
                        RoofFlashInfo roofInfo = new RoofFlashInfo(Variables.spinJobNumbers.SelectedItem.ToString() //mostly what had to change
                                                , DefiningEveryThing.editTextColor.Text, DefiningEveryThing.editTextCoating.Text, DefiningEveryThing.editTextThickness.Text
                                                , DefiningEveryThing.editTextRoofType.Text
                                                , imageFileName  // loaded in on create files
                                                , imageFileNameTruncated  // loaded in on create files

                                                , DefiningEveryThing.editTextFlashingComment.Text

                                                , DefiningEveryThing.editTextA.Text
                                                , DefiningEveryThing.editTextB.Text, DefiningEveryThing.editTextC.Text, DefiningEveryThing.editTextX.Text, DefiningEveryThing.editTextY.Text
                                                , DefiningEveryThing.editTextZ.Text
                                                , DefiningEveryThing.editTextLength.Text
                                                , DefiningEveryThing.editTextNoOf.Text
                                                , DefiningEveryThing.editTextRef.Text);

                        StreamWriter XMLFile;
                        XMLFile = new StreamWriter(xmlPath);

                        serialization.Serialize(XMLFile, roofInfo);
                        XMLFile.Close();
                        Variables.savedSuccessfully = false;

                    }
                    else if (Variables.savedSuccessfully == false)
                    {
                        new Android.App.AlertDialog.Builder(this).SetTitle("Error").SetMessage("Input Error in the One or more of the Text Boxes").SetPositiveButton("OK", (s, ev) => { }).Show();
                    }

                }

            };
        }//EO PROGRAM


        /// <summary>
        /// Turns the visible boxes into numbers and traces the template into a DXF polyline. Each
        /// visible box is stripped of "deg", "mm" or "cm" and parsed either as millimetres or
        /// through Conv, by the company unit; the first box that fails shows its own error and
        /// returns with savedSuccessfully untouched. When at least one visible box held text, each
        /// template Parameter adds one vertex, the file is closed, savedSuccessfully is set and,
        /// for Save and Return, the screen goes back.
        /// </summary>
        public void processDXF()
        {
            // CompanyManagementInfo
            CompanyManagementInfo companyInfo = new CompanyManagementInfo();//load in the Factory from the managment form
            XmlSerializer serializationComp = new XmlSerializer(typeof(CompanyManagementInfo));

            // CompanyInfo.xml is read again on every call so that UOM ("MM" or "English") decides
            // how each box is parsed. A missing or unreadable file counts as English, as in edit
            // mode, which deletes such a file.
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
                companyInfo = (CompanyManagementInfo)serializationComp.Deserialize(reader);
                reader.Close();
            }
            catch
            {
                if (reader != null)
                    reader.Close();
                companyInfo.UOM = "English";
            }

            // Values of hidden or empty boxes stay 0; cmConvert is scratch space for the
            // centimetre step and is reused by every box.
            bool check = false;
            double aDBL = 0;
            double bDBL = 0;
            double cDBL = 0;
            double xDBL = 0;
            double yDBL = 0;
            double zDBL = 0;
            double cmConvert = 0;

            //added 12th May 18
            //strip the d bits out as they are not needed
            if (DefiningEveryThing.A == false)
            {
                // A "deg" suffix is dropped by cutting the last three characters and "mm" by
                // cutting the last two, so "90deg" becomes "90" and "150mm" becomes "150". The
                // cleaned text is written back into the box and is what the record later saves.
                if (DefiningEveryThing.editTextA.Text.Contains("deg") == true)
                {
                    DefiningEveryThing.editTextA.Text = DefiningEveryThing.editTextA.Text.Substring(0, DefiningEveryThing.editTextA.Text.Length - 3);
                }

                //may 12 18 fix
                if (DefiningEveryThing.editTextA.Text.Contains("mm") == true)
                {
                    DefiningEveryThing.editTextA.Text = DefiningEveryThing.editTextA.Text.Substring(0, DefiningEveryThing.editTextA.Text.Length - 2);
                }
                // Centimetres are turned into millimetres by multiplying by 10 and writing the
                // result back. "12cm" becomes "120". A non-numeric remainder is an input error in
                // this box, as any other text that does not parse.
                try
                {
                    if (DefiningEveryThing.editTextA.Text.Contains("cm") == true)
                    {
                        DefiningEveryThing.editTextA.Text = DefiningEveryThing.editTextA.Text.Substring(0, DefiningEveryThing.editTextA.Text.Length - 2);
                        cmConvert = System.Convert.ToDouble(DefiningEveryThing.editTextA.Text) * 10;
                        DefiningEveryThing.editTextA.Text = cmConvert.ToString();
                    }

                    if (companyInfo.UOM == "MM")
                    {
                        aDBL = System.Convert.ToDouble(DefiningEveryThing.editTextA.Text);
                    }
                    else if (companyInfo.UOM == "English")
                    {
                        aDBL = Conv(DefiningEveryThing.editTextA.Text);
                    }

                    // Check is set by each visible box in turn in the order A, B, C, X, Y, Z. A box
                    // that does not parse ends the save at once. If every box is hidden, check
                    // stays false and no drawing is made.
                    if (DefiningEveryThing.editTextA.Text != "")
                    {
                        check = true;
                    }

                }
                catch
                {
                    check = false;
                    new Android.App.AlertDialog.Builder(this).SetTitle("Error").SetMessage("Input Error in Box 'A', Failed to Save File").SetPositiveButton("OK", (s, ev) => { }).Show();
                    return;
                }
            }


            // Box B follows box A's steps exactly: suffix stripping, centimetre conversion,
            // parsing by unit and the check flag; only the error text names B.
            if (DefiningEveryThing.B == false)
            {
                //added 12th May 18
                //strip the d bits out as they are not needed
                if (DefiningEveryThing.editTextB.Text.Contains("deg") == true)
                {
                    DefiningEveryThing.editTextB.Text = DefiningEveryThing.editTextB.Text.Substring(0, DefiningEveryThing.editTextB.Text.Length - 3);
                }
                //may 12 18 fix
                if (DefiningEveryThing.editTextB.Text.Contains("mm") == true)
                {
                    DefiningEveryThing.editTextB.Text = DefiningEveryThing.editTextB.Text.Substring(0, DefiningEveryThing.editTextB.Text.Length - 2);
                }
                try
                {
                    if (DefiningEveryThing.editTextB.Text.Contains("cm") == true)
                    {
                        DefiningEveryThing.editTextB.Text = DefiningEveryThing.editTextB.Text.Substring(0, DefiningEveryThing.editTextB.Text.Length - 2);
                        cmConvert = System.Convert.ToDouble(DefiningEveryThing.editTextB.Text) * 10;
                        DefiningEveryThing.editTextB.Text = cmConvert.ToString();
                    }
                    if (companyInfo.UOM == "MM")
                    {
                        bDBL = System.Convert.ToDouble(DefiningEveryThing.editTextB.Text);
                    }
                    else if (companyInfo.UOM == "English")
                    { //need to convert here form the double above to the zero inch stuff
                        bDBL = Conv(DefiningEveryThing.editTextB.Text);
                    }

                    if (DefiningEveryThing.editTextB.Text != "")
                    {
                        check = true;
                    }

                }
                catch
                {
                    check = false;
                    new Android.App.AlertDialog.Builder(this).SetTitle("Error").SetMessage("Input Error in Box 'B', Failed to Save File").SetPositiveButton("OK", (s, ev) => { }).Show();
                    return;
                }
            }
            // Box C is handled in the same way; in MM mode "4.5cm" becomes "45" in the box and 45
            // as the value.
            if (DefiningEveryThing.C == false)
            {
                //added 12th May 18
                //strip the d bits out as they are not needed
                if (DefiningEveryThing.editTextC.Text.Contains("deg") == true)
                {
                    DefiningEveryThing.editTextC.Text = DefiningEveryThing.editTextC.Text.Substring(0, DefiningEveryThing.editTextC.Text.Length - 3);
                }
                //may 12 18 fix
                if (DefiningEveryThing.editTextC.Text.Contains("mm") == true)
                {
                    DefiningEveryThing.editTextC.Text = DefiningEveryThing.editTextC.Text.Substring(0, DefiningEveryThing.editTextC.Text.Length - 2);
                }
                try
                {
                    if (DefiningEveryThing.editTextC.Text.Contains("cm") == true)
                    {
                        DefiningEveryThing.editTextC.Text = DefiningEveryThing.editTextC.Text.Substring(0, DefiningEveryThing.editTextC.Text.Length - 2);
                        cmConvert = System.Convert.ToDouble(DefiningEveryThing.editTextC.Text) * 10;
                        DefiningEveryThing.editTextC.Text = cmConvert.ToString();
                    }

                    if (companyInfo.UOM == "MM")
                    {
                        cDBL = System.Convert.ToDouble(DefiningEveryThing.editTextC.Text);
                    }
                    else if (companyInfo.UOM == "English")
                    {
                        cDBL = Conv(DefiningEveryThing.editTextC.Text);
                    }

                    if (DefiningEveryThing.editTextC.Text != "")
                    {
                        check = true;
                    }

                }
                catch
                {
                    check = false;
                    new Android.App.AlertDialog.Builder(this).SetTitle("Error").SetMessage("Input Error in Box 'C', Failed to Save File").SetPositiveButton("OK", (s, ev) => { }).Show();
                    return;
                }
            }
            // Box X follows the same steps; in English mode "2'6"" gives 30 through Conv, while
            // "250mm" in MM mode gives 250.
            if (DefiningEveryThing.X == false)
            {
                //added 12th May 18
                //strip the d bits out as they are not needed
                if (DefiningEveryThing.editTextX.Text.Contains("deg") == true)
                {
                    DefiningEveryThing.editTextX.Text = DefiningEveryThing.editTextX.Text.Substring(0, DefiningEveryThing.editTextX.Text.Length - 3);
                }
                //may 12 18 fix
                if (DefiningEveryThing.editTextX.Text.Contains("mm") == true)
                {
                    DefiningEveryThing.editTextX.Text = DefiningEveryThing.editTextX.Text.Substring(0, DefiningEveryThing.editTextX.Text.Length - 2);
                }
                try
                {
                    if (DefiningEveryThing.editTextX.Text.Contains("cm") == true)
                    {
                        DefiningEveryThing.editTextX.Text = DefiningEveryThing.editTextX.Text.Substring(0, DefiningEveryThing.editTextX.Text.Length - 2);
                        cmConvert = System.Convert.ToDouble(DefiningEveryThing.editTextX.Text) * 10;
                        DefiningEveryThing.editTextX.Text = cmConvert.ToString();
                    }

                    if (companyInfo.UOM == "MM")
                    {
                        xDBL = System.Convert.ToDouble(DefiningEveryThing.editTextX.Text);
                    }

                    else if (companyInfo.UOM == "English")
                    {
                        xDBL = Conv(DefiningEveryThing.editTextX.Text);
                    }

                    if (DefiningEveryThing.editTextX.Text != "")
                    {
                        check = true;
                    }

                }
                catch
                {
                    check = false;
                    new Android.App.AlertDialog.Builder(this).SetTitle("Error").SetMessage("Input Error in Box 'X', Failed to Save File").SetPositiveButton("OK", (s, ev) => { }).Show();
                    return;
                }
            }
            // Box Y follows the same steps; a value it rejects stops the save before any file is
            // opened.
            if (DefiningEveryThing.Y == false)
            {
                //added 12th May 18
                //strip the d bits out as they are not needed
                if (DefiningEveryThing.editTextY.Text.Contains("deg") == true)
                {
                    DefiningEveryThing.editTextY.Text = DefiningEveryThing.editTextY.Text.Substring(0, DefiningEveryThing.editTextY.Text.Length - 3);
                }
                //may 12 18 fix
                if (DefiningEveryThing.editTextY.Text.Contains("mm") == true)
                {
                    DefiningEveryThing.editTextY.Text = DefiningEveryThing.editTextY.Text.Substring(0, DefiningEveryThing.editTextY.Text.Length - 2);
                }
                try
                {
                    if (DefiningEveryThing.editTextY.Text.Contains("cm") == true)
                    {
                        DefiningEveryThing.editTextY.Text = DefiningEveryThing.editTextY.Text.Substring(0, DefiningEveryThing.editTextY.Text.Length - 2);
                        cmConvert = System.Convert.ToDouble(DefiningEveryThing.editTextY.Text) * 10;
                        DefiningEveryThing.editTextY.Text = cmConvert.ToString();
                    }

                    if (companyInfo.UOM == "MM")
                    {
                        yDBL = System.Convert.ToDouble(DefiningEveryThing.editTextY.Text);
                    }

                    else if (companyInfo.UOM == "English")
                    {
                        yDBL = Conv(DefiningEveryThing.editTextY.Text);
                    }

                    if (DefiningEveryThing.editTextY.Text != "")
                    {
                        check = true;
                    }

                }
                catch
                {
                    check = false;
                    new Android.App.AlertDialog.Builder(this).SetTitle("Error").SetMessage("Input Error in Box 'Y', Failed to Save File").SetPositiveButton("OK", (s, ev) => { }).Show();
                    return;
                }
            }
            // Box Z is the last box parsed, so when it fails the earlier boxes have already had
            // their suffixes removed and their centimetre values rewritten in place.
            if (DefiningEveryThing.Z == false)
            {
                //added 12th May 18
                //strip the d bits out as they are not needed
                if (DefiningEveryThing.editTextZ.Text.Contains("deg") == true)
                {
                    DefiningEveryThing.editTextZ.Text = DefiningEveryThing.editTextZ.Text.Substring(0, DefiningEveryThing.editTextZ.Text.Length - 3);
                }
                //may 12 18 fix
                if (DefiningEveryThing.editTextZ.Text.Contains("mm") == true)
                {
                    DefiningEveryThing.editTextZ.Text = DefiningEveryThing.editTextZ.Text.Substring(0, DefiningEveryThing.editTextZ.Text.Length - 2);
                }
                try
                {
                    if (DefiningEveryThing.editTextZ.Text.Contains("cm") == true)
                    {
                        DefiningEveryThing.editTextZ.Text = DefiningEveryThing.editTextZ.Text.Substring(0, DefiningEveryThing.editTextZ.Text.Length - 2);
                        cmConvert = System.Convert.ToDouble(DefiningEveryThing.editTextZ.Text) * 10;
                        DefiningEveryThing.editTextZ.Text = cmConvert.ToString();
                    }
                    if (companyInfo.UOM == "MM")
                    {
                        zDBL = System.Convert.ToDouble(DefiningEveryThing.editTextZ.Text);
                    }
                    else if (companyInfo.UOM == "English")
                    {
                        zDBL = Conv(DefiningEveryThing.editTextZ.Text);
                    }
                    if (DefiningEveryThing.editTextZ.Text != "")
                    {
                        check = true;
                    }
                }
                catch
                {
                    check = false;
                    new Android.App.AlertDialog.Builder(this).SetTitle("Error").SetMessage("Input Error in Box 'Z', Failed to Save File").SetPositiveButton("OK", (s, ev) => { }).Show();
                    return;
                }
            }
            // The template is the XML that matches the image name, built by the caller into
            // templatePath. Each Parameter is one step from the previous point: a length and
            // a direction in degrees.
            if (check == true)
            {
                // The XmlResolver is cleared so that no external resources are fetched while the
                // template is read.
                XmlTextReader textReader = new XmlTextReader(DefiningEveryThing.templatePath);
                textReader.XmlResolver = null;
                // count numbers the vertices, and 0 makes writeDxf emit the header first. xPoint
                // and yPoint hold the newest point, calcDist and calcPrevDist the previous one;
                // all of them start at the origin.
                int count = 0;
                double bulgeFactor = 0;
                double xPoint = 0;
                double yPoint = 0;
                double calcDist = 0;
                double calcPrevDist = 0;
                try
                {
                    // scaleFactor multiplies distances only, never angles, and it is decided once,
                    // from the first Parameter's uom attribute.
                    double scaleFactor = 1;
                    int countIt = 0;
                    //Break up the XML pics
                    while (textReader.Read())
                    {
                        //This loop will go through each line of the XML file
                        //  type = distance angle angleplus anglemult
                        //        <Parameter type="1" distance="A" angle="C" angleplus="0" anglemult="1"/>
                        //        <Parameter type="1" distance="C" angle="A+B" angleplus="90" anglemult="1"/>
                        //        <Parameter type="1" distance="A" angle="A+B" angleplus="270" anglemult="1"/>
                        //        <Parameter type="1" distance="C" angle="A" angleplus="0" anglemult="1"/>
                        //        <Parameter type="1" distance="Y" angle="X" angleplus="90" anglemult="1"/>
                        //        <Parameter type="1" distance="Z" angle="X" angleplus="170" anglemult="1"/>

                        if (textReader.NodeType == XmlNodeType.Element)
                        {
                            if (textReader.Name == "Parameter")
                            {
                                // Attributes are read as strings and a missing one comes back
                                // null; the defaults below cover anglemult and angleplus, and the
                                // try covers bulge.
                                string ty = textReader.GetAttribute("type");
                                string dist = textReader.GetAttribute("distance");
                                string ang = textReader.GetAttribute("angle");
                                string angp = textReader.GetAttribute("angleplus");
                                string angm = textReader.GetAttribute("anglemult");
                                string bulge = textReader.GetAttribute("bulge");      // round pipe
                                string uom = textReader.GetAttribute("uom");         // round pipe


                                // A template marked "mm" used under the English unit has every box
                                // distance multiplied by 25.4, so a box value of 2 becomes 50.8;
                                // every other combination keeps a factor of 1.
                                if (countIt == 0)
                                {
                                    if (uom == "mm" || uom == "MM")
                                    {
                                        if (companyInfo.UOM == "English")
                                        {
                                            scaleFactor = 25.4; //scale up mm to inches
                                        }
                                    }
                                }
                                countIt += 1;
                                bulgeFactor = 0;
                                // A missing or unreadable bulge leaves bulgeFactor at 0, so that
                                // vertex gets no bulge code; the exception from a null attribute
                                // is swallowed by the empty catch.
                                try
                                {
                                    if (bulge.Length > 0)
                                    {
                                        bulgeFactor = System.Convert.ToDouble(bulge, CultureInfo.InvariantCulture);
                                    }
                                }
                                catch { }
                                // distance is a box letter, optionally negated, and is then scaled
                                // by scaleFactor; anything else is read as an invariant-culture
                                // number and is not scaled. An unreadable literal throws out of
                                // processDXF.
                                double dis = 0;
                                if (dist == "A")
                                {
                                    dis = aDBL * scaleFactor;
                                }
                                else if (dist == "-A")
                                {
                                    dis = -aDBL * scaleFactor;
                                }
                                else if (dist == "B")
                                {
                                    dis = bDBL * scaleFactor;

                                }
                                else if (dist == "-B")
                                {
                                    dis = -bDBL * scaleFactor;
                                }
                                else if (dist == "C")
                                {
                                    dis = cDBL * scaleFactor;
                                }
                                else if (dist == "-C")
                                {
                                    dis = -cDBL * scaleFactor;
                                }
                                else if (dist == "X")
                                {
                                    dis = xDBL * scaleFactor;
                                }
                                else if (dist == "-X")
                                {
                                    dis = -xDBL * scaleFactor;
                                }
                                else if (dist == "Y")
                                {
                                    dis = yDBL * scaleFactor;
                                }
                                else if (dist == "-Y")
                                {
                                    dis = -yDBL * scaleFactor;
                                }
                                else if (dist == "Z")
                                {
                                    dis = zDBL * scaleFactor;
                                }
                                else if (dist == "-Z")
                                {
                                    dis = -zDBL * scaleFactor;
                                }
                                else
                                {

                                    dis = Convert.ToDouble(dist, CultureInfo.InvariantCulture);

                                }

                                // angle is chosen the same way and is in degrees; a box letter
                                // takes that box's value without scaling, so angle boxes never see
                                // the 25.4 factor.
                                double calcAngle = 0;
                                if (ang == "A")
                                {
                                    calcAngle = aDBL;
                                }
                                else if (ang == "-A")
                                {
                                    calcAngle = -aDBL;
                                }
                                else if (ang == "B")
                                {
                                    calcAngle = bDBL;
                                }
                                else if (ang == "-B")
                                {
                                    calcAngle = -bDBL;
                                }
                                else if (ang == "C")
                                {
                                    calcAngle = cDBL;
                                }
                                else if (ang == "-C")
                                {
                                    calcAngle = -cDBL;
                                }
                                else if (ang == "X")
                                {
                                    calcAngle = xDBL;
                                }
                                else if (ang == "-X")
                                {
                                    calcAngle = -xDBL;
                                }
                                else if (ang == "Y")
                                {
                                    calcAngle = yDBL;
                                }
                                else if (ang == "-Y")
                                {
                                    calcAngle = -yDBL;
                                }
                                else if (ang == "Z")
                                {
                                    calcAngle = zDBL;
                                }
                                else if (ang == "-Z")
                                {
                                    calcAngle = -zDBL;
                                }
                                else
                                {

                                    calcAngle = Convert.ToDouble(ang, CultureInfo.InvariantCulture);

                                }

                                // anglemult defaults to 1 and angleplus to 0, and an empty
                                // attribute also leaves the angle unmultiplied or unshifted. The
                                // result is angle × anglemult + angleplus.
                                if (angm == null)
                                {
                                    angm = "1";
                                }
                                if (angm.Length > 0)
                                {
                                    double angmC = Convert.ToDouble(angm, CultureInfo.InvariantCulture);
                                    calcAngle = calcAngle * angmC;
                                }

                                if (angp == null)
                                {
                                    angp = "0";
                                }
                                double angpC = 0;
                                if (angp.Length > 0)
                                {
                                    angpC = Convert.ToDouble(angp, CultureInfo.InvariantCulture);
                                }
                                calcAngle = calcAngle + angpC;

                                // Each step moves from the previous point by dis along calcAngle.
                                // With A = 100, angle "0" and angleplus "90", calcAngle is 90°, so
                                // the point moves from (0, 0) to about (0, 100); a next step with
                                // distance "B" = 50 and angle "0" then reaches about (50, 100).
                                double angrad = calcAngle * System.Math.PI / 180;

                                xPoint = calcDist + dis * System.Math.Cos(angrad);
                                yPoint = calcPrevDist + dis * System.Math.Sin(angrad);
                                // Vertices are written as soon as they are computed, so the DXF
                                // follows template order and has one vertex per Parameter.
                                writeDxf(count, xPoint, yPoint, bulgeFactor);
                                // The new point becomes the base of the next step, so the steps
                                // accumulate into one continuous outline.
                                calcDist = xPoint;
                                calcPrevDist = yPoint;
                                count = count + 1;
                            }
                        }
                    }
                }
                finally
                {
                    // The reader is disposed whatever happens; an exception from the loop still
                    // leaves processDXF, with savedSuccessfully not set.
                    if (textReader != null)
                        textReader.Dispose();
                }

                // count -1 tells writeDxf to add the closing records and close the writer; the
                // last point passed in is not written for this count. A template with no Parameter
                // gets a file holding only these closing records.
                count = -1;
                writeDxf(count, xPoint, yPoint, bulgeFactor);
                Variables.savedSuccessfully = true;
                new Android.App.AlertDialog.Builder(this).SetTitle("Information").SetMessage("Saved Successfully")
               .SetPositiveButton("OK", (s, ev) => { }).Show();

            }

            // For Save and Return the activity goes back here, before the caller writes the
            // record; the caller's code still runs once processDXF returns.
            if (check == true && Variables.saveAndReturnClicked == true)
            {
                base.OnBackPressed();
            }

            // Focus moves to Length, ready for the next piece, on every path that did not return
            // early on a box error.
            DefiningEveryThing.editTextLength.RequestFocus();
        }//EO PROCESS DXF


        //https://stackoverflow.com/questions/1983091/convert-string-to-fractions-in-c-sharp
        public static double Conv(string inp)
        {   //accept 4 formats following 'native' notation
            // The pattern takes an optional minus and then either six digits split as feet, two
            // inch digits and a two-digit count divided by 16, or optional feet marked by ',
            // optional inches and an optional fraction, the inch part closed by a ".
            string rx = @"^\s*(?<minus>-)?\s*(((?<feet>\d+)(?<inch>\d{2})(?<sixt>\d{2}))|((?<feet>[\d.]+)')?[\s-]*((?<inch>[\d.]+)?[\s-]*((?<numer>\d+)/(?<denom>\d+))?"")?)\s*$";
            // Text without ' or " is read as inches by appending ", unless it is exactly six
            // digits. So "12" gives 12, "3 1/2" gives 3.5, "2'6"" gives 30 and "010408" is 1 foot,
            // 4 inches and 8/16, which is 16.5. A leading minus negates the whole value, so "-5"
            // gives -5.
            inp = inp.Trim();
            //Disambiguation
            if (inp != "" && inp.IndexOf("'") < 0 && inp.IndexOf("\"") < 0)
            {
                if (inp.Length == 6 && inp.All((char c) => c >= '0' && c <= '9'))
                {//38' 20' 90"
                }
                else
                {//suppose "native" notation:
                    inp = inp + "\"";
                }
            }
            //ready to parse:
            Match m = new Regex(rx).Match(inp);
            // Empty text gives 0. Text that does not match throws, so processDXF shows an input
            // error for its box rather than drawing it as zero.
            if (inp.Trim() == "")
                return 0;
            if (!m.Success)
                throw new FormatException("Not a length: " + inp);
            //minus sign:
            int minus = (m.Groups["minus"].Success) ? -1 : 1;
            //take feet, or zero if they don't exist:
            double feet = (m.Groups["feet"].Success) ? Convert.ToDouble(m.Groups["feet"].Value, CultureInfo.InvariantCulture) : 0;
            //inches, or zero if they don't exist:
            double inch = (m.Groups["inch"].Success) ? Convert.ToDouble(m.Groups["inch"].Value, CultureInfo.InvariantCulture) : 0;
            //sixtieths, if they exist, or 0:
            int sixt = (m.Groups["sixt"].Success) ? Convert.ToInt32(m.Groups["sixt"].Value) : 0;
            //take numerator or zero:
            int numer = (m.Groups["numer"].Success) ? Convert.ToInt32(m.Groups["numer"].Value) : 0;
            //take denominator or 1 if none (or user is deluding us):
            int denom = (m.Groups["denom"].Success) ? Convert.ToInt32(m.Groups["denom"].Value) : 1;

            // Everything is summed in inches, feet × 12 + inches + sixt / 16 + numer / denom, and
            // then signed; "1' 2 3/4"" gives 12 + 2 + 0.75 = 14.75.
            return minus * (feet * 12 + inch + sixt / 16.0 + numer / Convert.ToDouble(denom));
        }



        /// <summary>
        /// Streams the drawing through the shared writer. Count 0 first writes the fixed header,
        /// each count from 0 upward adds a VERTEX with an optional bulge, and -1 adds SEQEND,
        /// ENDSEC and EOF, then closes the writer and clears it. Calls must run 0, 1, 2 and so on
        /// and then -1 for a single drawing, because the writer lives in a static field and is
        /// opened by the first call of any count.
        /// </summary>
        public void writeDxf(int count, double xCoord, double yCoord, double bulge)//4 parameters 
        {
            if (DefiningEveryThing.writeDxf == null)
            {
                // Opened lazily, so dxfFilename is read at the first call of each drawing;
                // changing it in the middle of a drawing has no effect.
                DefiningEveryThing.writeDxf = new StreamWriter(Variables.dxfFilename, false); //initial setup: a new drawing replaces the old one
            }
            if (count == 0)//Just a point
            {
                // Written once per drawing, before the first vertex; it holds the HEADER, TABLES
                // and BLOCKS sections and opens the ENTITIES section with a POLYLINE on layer 0
                // whose vertices follow.
                DefiningEveryThing.writeDxf.WriteLine("  0\nSECTION\n  2\nHEADER\n  9\n$EXTMIN\n 10\n0.0000\n 20\n0.0000\n  9\n$EXTMAX\n 10\n2000.000\n 20\n2000.000\n  9\n$LIMMIN\n 10\n0.000000\n 20\n0.000000\n  9\n$LIMMAX\n 10\n2000.000000\n 20\n2000.000000\n  0\nENDSEC\n  0\nSECTION\n  2\nTABLES\n  0\nTABLE\n  2\nLTYPE\n 70\n     7\n  0\nLTYPE\n  2\nCONTINUOUS\n 70\n    64\n  3\nSolid line\n 72\n    65\n 73\n     0\n 40\n0.000000\n  0\nLTYPE\n  2\nCENTER\n 70\n    64\n  3\n--- - --- - --- - --- - ---\n 72\n    65\n 73\n     4\n 40\n20.000000\n 49\n12.500000\n 49\n-2.500000\n 49\n2.500000\n 49\n-2.500000\n  0\nLTYPE\n  2\nHIDDEN\n 70\n    64\n  3\n- - - - - - - - - - - -\n 72\n    65\n 73\n     2\n 40\n3.750000\n 49\n2.500000\n 49\n-1.250000\n  0\nLTYPE\n  2\nDASHED\n 70\n    64\n  3\n-- -- -- -- -- -- -- --\n 72\n    65\n 73\n     2\n 40\n7.500000\n 49\n5.000000\n 49\n-2.500000\n  0\nLTYPE\n  2\nPHANTOM\n 70\n    64\n  3\n----- - - ----- - - ----- - -\n 72\n    65\n 73\n     6\n 40\n25.000000\n 49\n12.500000\n 49\n-2.500000\n 49\n2.500000\n 49\n-2.500000\n 49\n2.500000\n 49\n-2.500000\n  0\nLTYPE\n  2\nDASHDOT\n 70\n    64\n  3\n---- - ---- - ---- - ---- -\n 72\n    65\n 73\n     4\n 40\n27.500000\n 49\n20.000000\n 49\n-2.500000\n 49\n2.500000\n 49\n-2.500000\n  0\nLTYPE\n  2\nDOT\n 70\n    64\n  3\n.......................\n 72\n    65\n 73\n     2\n 40\n2.500000\n 49\n0.000000\n 49\n-2.500000\n  0\nENDTAB\n  0\nTABLE\n  2\nLAYER\n 70\n     1\n  0\nLAYER\n  2\n0\n 62\n     1\n  6\nCONTINUOUS\n 70\n     0\n  0\nENDTAB\n  0\nENDSEC\n  0\nSECTION\n  2\nBLOCKS\n  0\nENDSEC\n  0\nSECTION\n  2\nENTITIES\n  0\nPOLYLINE\n  8\n0\n 66\n     1\n 10\n   0.0\n 20\n  0.0\n 30\n  0.0");
            }

            if (count >= 0)
            {
                // Coordinates use the invariant culture so the decimal separator is a point
                // whatever the device locale; the first vertex is the end of the first step, not
                // the origin.
                DefiningEveryThing.writeDxf.WriteLine(" 0" + "\n" + "VERTEX" + "\n" + "  8" + "\n" + "0" + "\n" + " 10" + "\n" + " " + xCoord.ToString(CultureInfo.InvariantCulture) + "\n" + " 20" + "\n" + yCoord.ToString(CultureInfo.InvariantCulture) + "\n" + " 30" + "\n" + "0.0");
                if (bulge != 0)
                {
                    // Group 42 carries the template's bulge for this vertex; a bulge of zero is
                    // left out entirely.
                    DefiningEveryThing.writeDxf.WriteLine(" 42" + "\n" + bulge.ToString(CultureInfo.InvariantCulture));//only if it has a bulge
                }
            }

            if (count == -1)
            {
                // Closing and nulling the writer lets the next save open its own file from
                // dxfFilename.
                DefiningEveryThing.writeDxf.WriteLine("  0\nSEQEND\n  0\nENDSEC\n  0\nEOF\n");
                DefiningEveryThing.writeDxf.Close();
                DefiningEveryThing.writeDxf = null;
            }

        }//EO WRITEDXF


        //-------------------------------------

        //save another
        //extracting from the save button to a method

        public void saveAnotherRoutine()//ORIGINALLY the selected LIST form
        {
            // Save Another's steps as a method, used by the Return prompt: it rederives the names
            // from GridViewImageSelected, finds a free reference, writes the drawing and then the
            // record. It clears Ref, Length and No Off on both outcomes, and its caller leaves the
            // screen right after.
            CompanyManagementInfo companyInfo = new CompanyManagementInfo();
            XmlSerializer serialization = new XmlSerializer(typeof(RoofFlashInfo));

            XmlSerializer serializationComp = new XmlSerializer(typeof(CompanyManagementInfo));

            // CompanyManagementInfo

            StreamReader reader = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
            companyInfo = (CompanyManagementInfo)serializationComp.Deserialize(reader);
            reader.Close();


            // Same name split as StartProgram, so the record's image names and the template path
            // match what the button handlers would use.
            string imageFileName = Variables.GridViewImageSelected;
            string imageFileNameTruncated = ""; // ie without the comment file or 2 in it
            string imageFileNameTruncatedForXML = ""; // ie without the comment file or 2 in it
            imageFileNameTruncatedForXML = imageFileName.Substring(0, imageFileName.Length - 3);
            string boxLetters = "";
            int underscoreIndex = imageFileName.LastIndexOf("_");
            if (underscoreIndex >= 0)
            {
                imageFileNameTruncated = imageFileName.Substring(0, underscoreIndex);
                boxLetters = imageFileName.Substring(underscoreIndex + 1);
                boxLetters = boxLetters.Substring(0, boxLetters.Length - 4);
            }
            else
            {
                imageFileNameTruncated = imageFileName.Substring(0, imageFileName.Length - 4);
                boxLetters = "";
            }

            //get the prefex start number
            string xmlPath = "";
            string referencePrefix = "";
            string referenceNumber = "";
            if (DefiningEveryThing.editTextRef.Text != "")
            {
                referencePrefix = DefiningEveryThing.editTextRef.Text;
            }

            // global start number is int Variables.ReferenceForFile

            string dir = Android.OS.Environment.ExternalStorageDirectory.Path;
            if (!Directory.Exists(dir + "/documents/"))
            {
                Directory.CreateDirectory(dir + "/documents/");
                //if need be create the corresponding folders of documents/exact flashings
            }
            if (!Directory.Exists(dir + "/documents/ExactFlashing/"))
            {
                Directory.CreateDirectory(dir + "/documents/ExactFlashing/");
            }
            // Same three-digit reference search as the buttons, continuing from the shared
            // counter.
            do//this is the reference number setting - its called when being saved, as it is saved
            {
                //This is a do while loop, and what it does is tests if the file exists -if not it saves it if it does the start number goes up one 
                Variables.ReferenceForFile += 1;
                referenceNumber = System.Convert.ToString(Variables.ReferenceForFile);
                if (referenceNumber.Length == 1)
                {
                    referenceNumber = "00" + referenceNumber;
                }
                if (referenceNumber.Length == 2)
                {
                    referenceNumber = "0" + referenceNumber;
                }

                DefiningEveryThing.editTextRef.Text = referencePrefix + referenceNumber;
                xmlPath = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Jobs/" + Variables.spinJobNumbers.SelectedItem.ToString(), imageFileNameTruncated + "_" + DefiningEveryThing.editTextRef.Text + ".xml");
                Variables.dxfFilename = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Jobs/" + Variables.spinJobNumbers.SelectedItem.ToString(), imageFileNameTruncated + "_" + DefiningEveryThing.editTextRef.Text + ".dxf");
            }
            while (System.IO.File.Exists(xmlPath));
            xmlPath = System.IO.Path.Combine(dir + "/documents/ExactFlashing/Jobs/" + Variables.spinJobNumbers.SelectedItem.ToString(), imageFileNameTruncated + "_" + DefiningEveryThing.editTextRef.Text + ".xml");

            string dirPath = Android.OS.Environment.ExternalStorageDirectory.Path;
            string path = System.IO.Path.Combine(dirPath + "/documents/ExactFlashing/Jobs/", Variables.spinJobNumbers.SelectedItem.ToString());
            Directory.CreateDirectory(path);

            // The template name is the image stem plus "xml" in the unit's image folder, as on the
            // button paths.
            DefiningEveryThing.templatePath = System.IO.Path.Combine(dirPath + "/documents/ExactFlashing/Images/" + companyInfo.UOM + "/", imageFileNameTruncatedForXML + "xml");

            //CALL THE DXF FILE NOW 
            processDXF();
            //end of process

            //only then the save of the details happens
            if (Variables.savedSuccessfully == true)
            {
                RoofFlashInfo roofInfo = new RoofFlashInfo(Variables.spinJobNumbers.SelectedItem.ToString() //mostly what had to change
                                        , DefiningEveryThing.editTextColor.Text, DefiningEveryThing.editTextCoating.Text, DefiningEveryThing.editTextThickness.Text
                                        , DefiningEveryThing.editTextRoofType.Text
                                        , imageFileName  // loaded in on create files
                                        , imageFileNameTruncated  // loaded in on create files

                                        , DefiningEveryThing.editTextFlashingComment.Text

                                        , DefiningEveryThing.editTextA.Text
                                        , DefiningEveryThing.editTextB.Text, DefiningEveryThing.editTextC.Text, DefiningEveryThing.editTextX.Text, DefiningEveryThing.editTextY.Text
                                        , DefiningEveryThing.editTextZ.Text
                                        , DefiningEveryThing.editTextLength.Text
                                        , DefiningEveryThing.editTextNoOf.Text
                                        , DefiningEveryThing.editTextRef.Text);

                StreamWriter XMLFile;
                XMLFile = new StreamWriter(xmlPath);
                serialization.Serialize(XMLFile, roofInfo);
                XMLFile.Close();
                Variables.savedSuccessfully = false;
            }
            else if (Variables.savedSuccessfully == false)
            {
                new Android.App.AlertDialog.Builder(this).SetTitle("Error").SetMessage("Input Error in the One or more of the Text Boxes").SetPositiveButton("OK", (s, ev) => { }).Show();
            }


            // Cleared on failure too, unlike the Save Another button, which puts the typed prefix
            // back into Ref.
            DefiningEveryThing.editTextRef.Text = "";
            DefiningEveryThing.editTextLength.Text = "";
            DefiningEveryThing.editTextNoOf.Text = "";
        }//EO SAVE ANOTHER

        // Write the color text boxes from the most recent saved file
        // returns the newest file XML file details

        public void lastInfoTyped()
        {
            // Copies colour, coating, thickness and roof type from the newest .xml in the selected
            // job folder. No selection, a missing folder, an empty folder and an unreadable record
            // all land in the catch, which blanks the four boxes.
            StreamReader reader = null;
            try
            {
                DirectoryInfo d = new DirectoryInfo(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/" + Variables.spinJobNumbers.SelectedItem.ToString() + "/");//ie the folders 


                // Newest is judged by LastWriteTime, so a recently edited older record can become
                // the source of the pre-filled values.
                var recentFile = d.GetFiles("*.xml")
             .OrderByDescending(f => f.LastWriteTime)
             .First();

                XmlSerializer serialization = new XmlSerializer(typeof(RoofFlashInfo));
                reader = new StreamReader(recentFile.ToString());
                RoofFlashInfo roofInfo = new RoofFlashInfo();

                roofInfo = (RoofFlashInfo)serialization.Deserialize(reader);

                DefiningEveryThing.editTextColor.Text = roofInfo.Color;
                DefiningEveryThing.editTextCoating.Text = roofInfo.Coating;
                DefiningEveryThing.editTextThickness.Text = roofInfo.Thickness;
                DefiningEveryThing.editTextRoofType.Text = roofInfo.RoofType;
                reader.Close();

            }//EOTRY

            catch
            {
                if (reader != null)
                    reader.Close();
                DefiningEveryThing.editTextColor.Text = "";
                DefiningEveryThing.editTextCoating.Text = "";
                DefiningEveryThing.editTextThickness.Text = "";
                DefiningEveryThing.editTextRoofType.Text = "";
            }
        }
        protected override void OnStop()
        {
            // Clears the shared state whenever the screen stops being visible, so the next
            // OnCreate starts from defaults; the hidden-box flags and saveAndReturnClicked are
            // among the values reset.
            base.OnStop();
            ResetValues();
        }

        public override void OnBackPressed()
        {
            // Defers to the base behaviour only; the edit-mode success dialog calls this method,
            // while processDXF calls the base directly.
            base.OnBackPressed();
        }
    }
}
