/*
 * Android screen that prepares a flashing order email for one job, keeping everything as XML files
 * in external storage. OnCreate finds the widgets and lists the job folders in the spinner. It
 * then loads the job's saved form fields and the last email addresses entered, and wires the Save
 * and Send buttons. Picking another job reloads that job's fields. Sending first saves the form,
 * then groups the job's flashing XML files, adds company and client details, and builds a text
 * body and a PDF. It attaches .dxf files, flashing images and the PDF to a multi-attachment send
 * intent. Save, Send and OnStop all write the same two XML files, and every step reads the widgets
 * through the static EmailClassVariables holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;

using System.IO;
using System.Xml.Serialization;
using RoofFlash.Resources.Values;

namespace RoofFlash.Resources.Values
{
    /// <summary>
    /// Every per-job file is found by the job folder name shown in the spinner, under
    /// documents/ExactFlashing/Jobs in external storage, so that name is the key for loading,
    /// saving and sending.
    /// </summary>
    [Activity(Label = "Email Flashing Supplier")]
    public class Email : Activity
    {
        /// <summary>
        /// Static holder for the screen's widgets, filled by ExecuteDefinitions. Being static, the
        /// fields are shared by every Email instance and keep pointing at the views of the activity
        /// that last ran ExecuteDefinitions.
        /// </summary>
        public class EmailClassVariables
        {
            /// <summary>
            /// The TextView labels are read back when sending: their displayed text becomes the
            /// caption in front of each value in the email body and the PDF, so editing a label in
            /// the layout changes the order text.
            /// </summary>
            public static TextView TextDate;
            public static TextView textDateReq;
            public static TextView TextOrder;
            public static TextView TextDelivery;
            public static TextView textMob;
            public static TextView Job;
            public static TextView textCon;
            public static TextView emailtext;
            public static TextView TextTitle;
            public static TextView textECC;      
            /// <summary>
            /// The EditText values are what gets written to the per-job form file and the shared
            /// email-address file, and read back into the order.
            /// </summary>
            public static EditText EditTextDate;
            public static EditText EditTextDateReq;
            public static EditText EditTextOrder;
            public static EditText EditTextDelivery;
            public static EditText editTextMob;
            public static EditText editTextJob;
            public static EditText editTextEmail;
            public static EditText editTextEmailCC;
            /// <summary>
            /// Items are job folder names, and SelectedItem is null when there are no job folders,
            /// which is why the Save and Send paths check it before building any path.
            /// </summary>
            public static Spinner spinnerJobNo;
            public static string dir;
            public static Button btnSendEmail;
            public static Button btnSave;        
        }
        /// <summary>
        /// Must run after SetContentView, because FindViewById searches the layout that is
        /// currently set. Before that it finds nothing, and every later use of these fields would
        /// fail.
        /// </summary>
        public void ExecuteDefinitions()
        {
            EmailClassVariables.TextDate = FindViewById<TextView>(Resource.Id.textDate);
            EmailClassVariables.textDateReq = FindViewById<TextView>(Resource.Id.textDateReq);
            EmailClassVariables.TextOrder = FindViewById<TextView>(Resource.Id.textOrder);
            EmailClassVariables.TextDelivery = FindViewById<TextView>(Resource.Id.textDelivery);
            EmailClassVariables.textMob = FindViewById<TextView>(Resource.Id.textMobile);
            EmailClassVariables.Job= FindViewById<TextView>(Resource.Id.textJob);
            EmailClassVariables.emailtext = FindViewById<TextView>(Resource.Id.textSE);
            EmailClassVariables.textECC = FindViewById<TextView>(Resource.Id.textCCs);
            EmailClassVariables.TextTitle = FindViewById<TextView>(Resource.Id.textTitle);
            EmailClassVariables.textCon= FindViewById<TextView>(Resource.Id.textCon1);
            
            EmailClassVariables.EditTextDate= FindViewById<EditText>(Resource.Id.editDate);
            EmailClassVariables.EditTextDateReq = FindViewById<EditText>(Resource.Id.editDateReq);
            EmailClassVariables.EditTextOrder = FindViewById<EditText>(Resource.Id.editOrder);
            EmailClassVariables.EditTextDelivery= FindViewById<EditText>(Resource.Id.editDelivery);
            EmailClassVariables.editTextMob = FindViewById<EditText>(Resource.Id.editMobile);
            EmailClassVariables.editTextEmail = FindViewById<EditText>(Resource.Id.textSE1);
            EmailClassVariables.editTextEmailCC = FindViewById<EditText>(Resource.Id.textCCs1);
            
            EmailClassVariables.spinnerJobNo = FindViewById<Spinner>(Resource.Id.spinJobNo);
            EmailClassVariables.btnSendEmail= FindViewById<Button>(Resource.Id.btnSendEmail); 
            EmailClassVariables.btnSave= FindViewById<Button>(Resource.Id.btnSave);
        }
        
        /// <summary>
        /// Reloads the per-job form fields when the user picks a job. It reads that job's EmailData
        /// XML into DataOnTheForm and copies four fields into the edit boxes. Any failure blanks
        /// those boxes and removes the file.
        /// </summary>
        void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            
            // The position is kept outside this activity so that OnCreate can reselect the same
            // spinner entry next time the screen opens.
            editFlash.GlobalVariables.PositionOfJobIDSpinner = EmailClassVariables.spinnerJobNo.SelectedItemPosition;
            
            StreamReader file = null;
            try
            {
                XmlSerializer serialization2 = new XmlSerializer(typeof(DataOnTheForm));
                // For a job folder named 1024 the path is
                // .../Jobs/1024/EmailData//EmailDataOnForJobNumber.xml. The doubled slash is read
                // as a single separator on Android's file system. The same path is built by every
                // save method, so the names must stay in step.
                file = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData//EmailDataOnForJobNumber.xml");
                DataOnTheForm graph = new DataOnTheForm();
                graph = (DataOnTheForm)serialization2.Deserialize(file);
                // The date is left as it stands: the form offers today's date whichever job is picked.
                EmailClassVariables.EditTextDateReq.Text = graph.DateRequired;
                EmailClassVariables.EditTextOrder.Text = graph.OrderedBy;
                EmailClassVariables.EditTextDelivery.Text  = graph.DeliveryInstructions;
                EmailClassVariables.editTextMob.Text = graph.Mobile;
                // Closing here only covers the success path; the catch closes the reader itself if
                // it was opened before the failure.
                file.Close();
                
            }
            catch
            {
                // A missing folder or file, or XML that does not match DataOnTheForm, ends here.
                // The four job fields are emptied, and any unreadable file is deleted so that the
                // next save writes a fresh one.
                if (file != null)
                    file.Close();
                EmailClassVariables.EditTextDateReq.Text = "";
                EmailClassVariables.EditTextOrder.Text = "";
                EmailClassVariables.EditTextDelivery.Text = "";
                EmailClassVariables.editTextMob.Text = "";

                if (System.IO.File.Exists(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData//EmailDataOnForJobNumber.xml"))
                {
                    System.IO.File.Delete(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData//EmailDataOnForJobNumber.xml");
                }
            }
        }   

        /// <summary>
        /// Sets up the screen in a fixed order: layout, then widget lookup, then spinner contents
        /// and selection, then saved data, then button handlers. Each step depends on the ones
        /// before it.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Email);

            // Runs after SetContentView so FindViewById can see the Email layout's views.
            ExecuteDefinitions();

            // Activity1.iTrial equal to 1 only changes the title text. The title size is set
            // further down for both cases.
            if (Activity1.iTrial == 1)
            {
                EmailClassVariables.TextTitle.Text = ("Exact Flashing Trial");
            }
            // This serializer is captured by the Save button's delegate below and reused on every
            // click.
            XmlSerializer Secondserialization = new XmlSerializer(typeof(DataOnTheForm));

            string documentspath = Android.OS.Environment.ExternalStorageDirectory.Path;

            // Each top-level folder under Jobs is one job number, and its folder name is what the
            // spinner shows. If there are no job folders the adapter is empty and SelectedItem is
            // null: the form then loads nothing, and Save and Send ask for a job first.
            DirectoryInfo folder_receivePath = new DirectoryInfo(documentspath + "/documents/ExactFlashing/Jobs/");
            List<string> folderToList = new List<string>();
            // The Jobs folder must exist, since GetDirectories throws on a missing directory and
            // nothing here catches it. Only direct subfolders are listed, and each folder's Name
            // (not its full path) becomes a spinner item.
            foreach (DirectoryInfo dir in folder_receivePath.GetDirectories("*.*", SearchOption.TopDirectoryOnly))
            {
                folderToList.Add(dir.Name);                
            }

            // Items appear in the order GetDirectories returns them; the list is not sorted here.
            ArrayAdapter<string> adapter= new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, folderToList);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            EmailClassVariables.spinnerJobNo.Adapter = adapter;
            // The saved position, not the job name, is restored. If job folders are added or
            // removed, the same position can point at a different job.
            EmailClassVariables.spinnerJobNo.SetSelection(editFlash.GlobalVariables.PositionOfJobIDSpinner);       
            // The handler is attached after the initial SetSelection, and the form is loaded
            // directly below for the restored selection.
            EmailClassVariables.spinnerJobNo.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected);

            
            
            #region WriteFromFileExactFlashingVersion2     
            // Loads the saved form for the selected job, the same way spinner_ItemSelected does,
            // but also reads the saved date and job number.
            StreamReader formFile = null;
            try
            {
                XmlSerializer serialization2 = new XmlSerializer(typeof(DataOnTheForm));
                formFile = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData//EmailDataOnForJobNumber.xml");
                DataOnTheForm graph = new DataOnTheForm();
                graph = (DataOnTheForm)serialization2.Deserialize(formFile);
                // This loaded date is replaced with today's date further down, so the saved Date
                // is read but never left on screen.
                EmailClassVariables.EditTextDate.Text = graph.Date;
                // Reselects the spinner entry whose text equals the saved JobNo. The file was
                // opened through the selected job's folder, and Save writes that same folder name
                // as JobNo, so this normally lands on the entry already selected.
                for(int i = 0;i<EmailClassVariables.spinnerJobNo.Count;i++)
                {
                    string item = EmailClassVariables.spinnerJobNo.GetItemAtPosition(i).ToString();
                    if(item == graph.JobNo)
                    {
                        EmailClassVariables.spinnerJobNo.SetSelection(i);
                    }
                }
                EmailClassVariables.EditTextDateReq.Text = graph.DateRequired;
                EmailClassVariables.EditTextOrder.Text = graph.OrderedBy;
                EmailClassVariables.EditTextDelivery.Text  = graph.DeliveryInstructions;
                EmailClassVariables.editTextMob.Text = graph.Mobile;
                formFile.Close();
                
            }
            catch
            {
                // Unlike spinner_ItemSelected, this path tests SelectedItem for null before
                // building the file path. That is the case when there are no job folders and the
                // read above failed for that reason.
                if (formFile != null)
                    formFile.Close();
                EmailClassVariables.EditTextDateReq.Text = "";
                EmailClassVariables.EditTextOrder.Text = "";
                EmailClassVariables.EditTextDelivery.Text = "";
                EmailClassVariables.editTextMob.Text = "";

                if (EmailClassVariables.spinnerJobNo.SelectedItem != null && System.IO.File.Exists(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData//EmailDataOnForJobNumber.xml"))
                {
                    System.IO.File.Delete(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData//EmailDataOnForJobNumber.xml");
                }
            }

            // The address file is shared by all jobs, so the To and CC boxes show whatever was
            // last saved from any job.
            XmlSerializer serialization1 = new XmlSerializer(typeof(emailInfo));
            StreamReader file1 = null;
            try
            {
                file1 = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Email Info/emailLastEntered.xml");
                emailInfo graph1 = new emailInfo();
                graph1 = (emailInfo)serialization1.Deserialize(file1);
                file1.Close();
                EmailClassVariables.editTextEmail.Text = graph1.Email;
                EmailClassVariables.editTextEmailCC.Text = graph1.EmailCc;
            }
            catch
            {
                // A missing or unreadable address file only empties the two boxes; unlike the form
                // file, it is not deleted.
                EmailClassVariables.editTextEmail.Text = "";
                EmailClassVariables.editTextEmailCC.Text = "";


            }
            // The format gives the day without a leading zero, the full month name in the current
            // culture, and a four-digit year.
            string Today = DateTime.Today.ToString("d MMMM yyyy");
            EmailClassVariables.EditTextDate.Text = Today;

            EmailClassVariables.TextTitle.TextSize = 28;
            // This is the same view that is stored as EmailClassVariables.btnSendEmail, looked up
            // again.
            Button btn = FindViewById<Button>(Resource.Id.btnSendEmail);
            
            btn.Click += delegate
            {
                
                SendEmailMethod();                               
            };
            
            // Writes the per-job form file and the shared address file, then confirms. The job
            // folder name is stored as JobNo, which is what OnCreate matches against the spinner
            // items.
            EmailClassVariables.btnSave.Click += delegate
            {
                if (EmailClassVariables.spinnerJobNo.SelectedItem == null)
                {
                    new AlertDialog.Builder(this).SetTitle("Error").SetMessage("You Need To Create a Job").SetPositiveButton("OK", delegate { }).Show();
                    return;
                }
                string sdcardPath1 = Android.OS.Environment.ExternalStorageDirectory.Path;
                
                // CreateDirectory also builds any missing parent folders and does nothing if the
                // folder already exists, so the StreamWriter below has a folder to write into.
                System.IO.Directory.CreateDirectory(sdcardPath1 + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData");
                DataOnTheForm graph = new DataOnTheForm(EmailClassVariables.EditTextDate.Text,EmailClassVariables.spinnerJobNo.SelectedItem.ToString(),EmailClassVariables.EditTextDateReq.Text,EmailClassVariables.EditTextOrder.Text,EmailClassVariables.EditTextDelivery.Text,EmailClassVariables.editTextMob.Text);
                // A StreamWriter on a path creates the file or overwrites it, so each save
                // replaces the whole previous form file.
                StreamWriter file = new StreamWriter(sdcardPath1 + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData//EmailDataOnForJobNumber.xml");  
                Secondserialization.Serialize(file, graph);
                file.Close();
                
                XmlSerializer serialization2 = new XmlSerializer(typeof(emailInfo));

                // Unlike the EmailData folder, the Email Info folder is not created first, so this
                // write depends on it already existing.
                StreamWriter file2 = new StreamWriter(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Email Info/emailLastEntered.xml");
                emailInfo graph1 = new emailInfo(EmailClassVariables.editTextEmail.Text, EmailClassVariables.editTextEmailCC.Text);
                serialization2.Serialize(file2, graph1);
                file2.Close();

                // Pressing OK opens Activity1, which moves this screen to the background, so
                // OnStop then writes the same two files again from the unchanged widgets.
                new AlertDialog.Builder(this).SetTitle("Information").SetMessage("Data was Saved, Successfully!").SetPositiveButton("OK", delegate { StartActivity(typeof(Activity1)); }).Show();

            };
            #endregion
             
        }

        /// <summary>
        /// Saves the same two files as the Save button every time the activity stops, so leaving
        /// the screen keeps any edits. With no job selected nothing is saved, and the Email Info
        /// folder must exist.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            if (EmailClassVariables.spinnerJobNo.SelectedItem == null)
                return;
            XmlSerializer Secondserialization = new XmlSerializer(typeof(DataOnTheForm));
            StreamWriter file;
            string sdcardPath1 = Android.OS.Environment.ExternalStorageDirectory.Path;
            
            DataOnTheForm graph = new DataOnTheForm(EmailClassVariables.EditTextDate.Text, EmailClassVariables.spinnerJobNo.SelectedItem.ToString(), EmailClassVariables.EditTextDateReq.Text, EmailClassVariables.EditTextOrder.Text, EmailClassVariables.EditTextDelivery.Text, EmailClassVariables.editTextMob.Text);
            System.IO.Directory.CreateDirectory(sdcardPath1 + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData");
            // Each stop rewrites the form file from scratch with whatever the widgets hold at that
            // moment.
            file = new StreamWriter(sdcardPath1 + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData//EmailDataOnForJobNumber.xml");  
            Secondserialization.Serialize(file, graph);
            file.Close();

            XmlSerializer writeSerial = new XmlSerializer(typeof(emailInfo));
            
            StreamWriter storeSerial = new StreamWriter(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Email Info/emailLastEntered.xml");
            emailInfo storeEM = new emailInfo(EmailClassVariables.editTextEmail.Text, EmailClassVariables.editTextEmailCC.Text);
            writeSerial.Serialize(storeSerial, storeEM);
            storeSerial.Close();
        }

        

        /// <summary>
        /// Builds and launches the order email for the selected job. It saves the form, then turns
        /// each top-level file in the job folder into an EmailFlash grouped by its properties and
        /// dimensions. It reads the company and client files, builds the body text and PDF lines,
        /// and renders the PDF. It then collects attachments and starts a send intent if the To
        /// address passes a simple check.
        /// </summary>
        public void SendEmailMethod()
        {
            #region FindFolders

            // One Java.IO.File variable is reused for every attachment: .dxf files, flashing
            // images and the PDF.
            Java.IO.File file = null;            
            if (EmailClassVariables.spinnerJobNo.SelectedItem == null)
            {
                new AlertDialog.Builder(this).SetTitle("Error").SetMessage("You Need To Create a Job").SetPositiveButton("OK", delegate { }).Show();
                return;
            }
            // Saving first means the files on disk match what is sent. The null check above
            // guarantees SelectedItem is set, which SaveDataBeforeSendingEmail relies on.
            SaveDataBeforeSendingEmail();

            // graph accumulates the flashing part of the email body, while the three line lists
            // feed CreatePDF. The two outputs are built side by side, but their wording differs in
            // places.
            string graph = "";
            List<string> customerLines = new List<string>();
            List<string> companyLines = new List<string>();
            List<string> flashingLines = new List<string>();

            // Attachment URIs are gathered across the whole method and handed to the intent once
            // at the end.
            List<Android.OS.IParcelable> uris = new List<Android.OS.IParcelable>();
            Intent emailIntent = new Intent(Android.Content.Intent.ActionSendMultiple);
            string jobNumber = EmailClassVariables.spinnerJobNo.SelectedItem.ToString();

                      
            string path1 = "";
            string actual = Android.OS.Environment.ExternalStorageDirectory.Path;

            actual += "/documents/ExactFlashing/Jobs";

            List<EmailFlash> EmailFlashes = new List<EmailFlash>();

            DirectoryInfo dic = new DirectoryInfo(actual);

            // Every job folder is visited, but only the one whose path equals the selected job's
            // path is processed. With a selected job "1024", only .../Jobs/1024/ matches.
            foreach (DirectoryInfo dir in dic.GetDirectories("*.*", SearchOption.TopDirectoryOnly))
            {
                string ActualFiles = dir.Name;
                path1 = actual + "/" + ActualFiles +"/";


                if ((actual+"/"+jobNumber+"/") == path1)
                {
                    DirectoryInfo dir1 = new DirectoryInfo(path1);

                    // Only files directly in the job folder are read; subfolders such as EmailData
                    // and ProjectInfo are not visited.
                    foreach (FileInfo files in dir1.GetFiles("*.*", SearchOption.TopDirectoryOnly))
                    {
                        string receivePath = files.Name;
                        // If the file is a .dxf or fails to deserialize, graph1 stays a default
                        // RoofFlashInfo, and the EmailFlash built below comes from those default
                        // values.
                        RoofFlashInfo graph1 = new RoofFlashInfo();
                        #region AttachAnXMLFileToAnEmail
                        // The test is a substring match, so any name containing ".dxf" anywhere is
                        // treated as a drawing file, not as flashing XML.
                        if (receivePath.Contains(".dxf") == false)
                        {
                            XmlSerializer attachPDFandXMLandDXF = new XmlSerializer(typeof(RoofFlashInfo));
                            
                            StreamReader file1 = new StreamReader(path1 + receivePath);
                            try
                            {
                                graph1 = (RoofFlashInfo)attachPDFandXMLandDXF.Deserialize(file1);
                                file1.Close();
                            }
                            catch
                            {
                                // An unreadable non-.dxf file is deleted from the job folder, so
                                // it will not be read on later sends either.
                                file1.Close();
                                if (System.IO.File.Exists(path1 + receivePath))
                                {
                                    System.IO.File.Delete(path1 + receivePath);
                                }
                            }
                        }
                        #endregion
                        #region AttachDXFFile
                        try
                        {
                            // Drawing files are not parsed; they are only attached by file URI.
                            if (receivePath.Contains(".dxf"))
                            {

                                file = new Java.IO.File(path1 + receivePath);
                                Android.Net.Uri uri1 = Android.Net.Uri.FromFile(file);
                                uris.Add(uri1);
                            }
                        }
                        catch
                        {

                        }
                        #endregion
                       
                        // Every file, .dxf or not, produces an EmailFlash and a FlashingDims.
                        // Grouping below merges entries that compare equal.
                        EmailFlash flash=new EmailFlash(graph1.JobNumber, graph1.Color, graph1.Coating, graph1.Thickness, graph1.RoofType, graph1.ImageName, graph1.FlashingType, graph1.FlashingComment);
                        FlashingDims Dims = new FlashingDims(graph1.A, graph1.B, graph1.C, graph1.X, graph1.Y, graph1.Z);
                        
                        bool check_EmailFlash = false;
                        bool check_DimsInEmailFlash = false;
                        
                        int actualFlashIndex;
                        // The loop breaks before the increment, so after a match actualFlashIndex
                        // still points at the matching flashing.
                        for (actualFlashIndex = 0; actualFlashIndex < EmailFlashes.Count; actualFlashIndex++)
                        {
                            if (flash.compare(EmailFlashes[actualFlashIndex]))
                            {
                                //we found our flashing
                                check_EmailFlash = true;
                                break;
                            }
                        }
                        // Grouping is two levels deep: flashings that compare equal share one
                        // EmailFlash, and within it dimension sets that compare equal share one
                        // FlashingDims. Two files with the same flashing and the same A to Z
                        // values but lengths 3000 and 2400 end up as one flashing with one
                        // dimension set holding two length rows.
                        if (check_EmailFlash)
                        {
                            //Add Dims

                            int actualDimIndex; 
                            for (actualDimIndex= 0; actualDimIndex < EmailFlashes[actualFlashIndex].flashingDims.Count; actualDimIndex++)
                            {
                                if(Dims.compare(EmailFlashes[actualFlashIndex].flashingDims[actualDimIndex]))
                                {
                                    //We found the dims
                                    check_DimsInEmailFlash = true;
                                    break;
                                }
                            }
                            if (check_DimsInEmailFlash)
                            {
                                // Adds the file's count, length and reference as one more row of
                                // the matching dimension set.
                                EmailFlashes[actualFlashIndex].flashingDims[actualDimIndex].AddNoOffLengthRef(graph1.NumberOf, graph1.Length, graph1.Reference);
                            }
                            else
                            {
                                // A new dimension set under an existing flashing starts with this
                                // file's row.
                                EmailFlashes[actualFlashIndex].flashingDims.Add(Dims);
                                EmailFlashes[actualFlashIndex].flashingDims.Last().AddNoOffLengthRef(graph1.NumberOf, graph1.Length, graph1.Reference);
                            }

                        }
                        else
                        {
                            // This means we have a new flashing
                            EmailFlashes.Add(flash);
                            // A new flashing gets its first dimension set, and that set gets its
                            // first row.
                            EmailFlashes.Last().flashingDims.Add(Dims);
                            EmailFlashes.Last().flashingDims.Last().AddNoOffLengthRef(graph1.NumberOf, graph1.Length, graph1.Reference);

                        }

                        
                    }
                }
            }
            #region CompanyManagement
            // This company data is only used for the UOM folder in the image paths below. If
            // reading fails, the default CompanyManagementInfo's UOM is used in those paths.
            XmlSerializer CompanyManagementSerialization = new XmlSerializer(typeof(CompanyManagementInfo));
            StreamReader CompanyInfoMangement;
            CompanyManagementInfo companymanagement = new CompanyManagementInfo();
            try
            {
                CompanyInfoMangement = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
                companymanagement = (CompanyManagementInfo)CompanyManagementSerialization.Deserialize(CompanyInfoMangement);
                CompanyInfoMangement.Close();
            }

            catch
            {
                // An unreadable company file is deleted, and the error alert shows only when the
                // file was missing to begin with. In that case the second read further down then
                // finds no file and shows the "doesn't exist" alert.
                if (System.IO.File.Exists(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml"))
                {
                    System.IO.File.Delete(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
                }
                else 
                { new AlertDialog.Builder(this).SetTitle("Error").SetMessage("Company File Doesn't Exist").SetPositiveButton("OK", delegate { }).Show(); }
                   
            }

            #endregion CompanyManagement
           
            


            #endregion FindFolders

            string numberOffLabel = "";
            string referenceLabel = "";

            string lengthColumn = "";
            string numberOffColumn = "";
            string referenceColumn = "";

            // Each flashing becomes a heading block followed by one block per dimension set, each
            // ending with a row per length. The same text goes into graph and, line by line, into
            // flashingLines.
            for (int flashIndex = 0; flashIndex < EmailFlashes.Count; flashIndex++)
            {
                // Flashings whose JobNumber is null are left out of both the body and the PDF.
                // Entries built from a default RoofFlashInfo only drop out if that default leaves
                // JobNumber null.
                if (EmailFlashes[flashIndex].JobNumber != null)
                {
                    graph += "\nColor: " + EmailFlashes[flashIndex].Color;
                    graph += "\nCoating: " + EmailFlashes[flashIndex].Coating;
                    graph += "\nThickness: " + EmailFlashes[flashIndex].Thickeness;
                    graph += "\nRoofType: " + EmailFlashes[flashIndex].RoofType;
                    graph += "\nFlashing File Name: " + EmailFlashes[flashIndex].ImageFileName;
                    graph += "\nFlashing Comment: " + EmailFlashes[flashIndex].FlashingComment;

                    flashingLines.Add("Color: " + EmailFlashes[flashIndex].Color);
                    flashingLines.Add("Coating: " + EmailFlashes[flashIndex].Coating);
                    flashingLines.Add("Thickness: " + EmailFlashes[flashIndex].Thickeness);
                    flashingLines.Add("RoofType: " + EmailFlashes[flashIndex].RoofType);
                    // The PDF shows the truncated image name and also the full image path, while
                    // the email body shows the full file name.
                    flashingLines.Add ("Flashing Name: " + EmailFlashes[flashIndex].ImageFileNameTruncated); 
                    // An empty comment is left out of the PDF but still written to the body. A
                    // null comment is not equal to "" and is printed in both.
                    if (EmailFlashes[flashIndex].FlashingComment != "")
                    {
                        flashingLines.Add("Flashing Comment: " + EmailFlashes[flashIndex].FlashingComment);
                    }
                    flashingLines.Add("Flashing Path: " + Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Images/" + companymanagement.UOM + "/" + EmailFlashes[flashIndex].ImageFileName);

                    if (EmailFlashes[flashIndex].ImageFileName != null)
                    {

                        // The image is attached from Images/<UOM>/<image file name> whenever the
                        // name is set, whether or not the file is there.
                        file = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Images/" + companymanagement.UOM + "/"+EmailFlashes[flashIndex].ImageFileName);
                        Android.Net.Uri uri1 = Android.Net.Uri.FromFile(file);
                        uris.Add(uri1);
                    }


                    for (int flashDims = 0; flashDims < EmailFlashes[flashIndex].flashingDims.Count; flashDims++)
                    {
                        graph += "\n-----------\n";
                        flashingLines.Add("-----------");
                        // Only dimensions that are neither null nor empty are printed, so a set
                        // with just A and B shows two lines.
                        if (EmailFlashes[flashIndex].flashingDims[flashDims].A != null && EmailFlashes[flashIndex].flashingDims[flashDims].A!="")
                        {
                            graph += "\nA:" + EmailFlashes[flashIndex].flashingDims[flashDims].A;
                            flashingLines.Add("A:" + EmailFlashes[flashIndex].flashingDims[flashDims].A);
                        }
                        if (EmailFlashes[flashIndex].flashingDims[flashDims].B != null && EmailFlashes[flashIndex].flashingDims[flashDims].B != "")
                        {
                            graph += "\nB:" + EmailFlashes[flashIndex].flashingDims[flashDims].B;
                            flashingLines.Add("B:" + EmailFlashes[flashIndex].flashingDims[flashDims].B);
                        }
                        if (EmailFlashes[flashIndex].flashingDims[flashDims].C != null && EmailFlashes[flashIndex].flashingDims[flashDims].C != "")
                        {
                            graph += "\nC:" + EmailFlashes[flashIndex].flashingDims[flashDims].C;
                            flashingLines.Add("C:" + EmailFlashes[flashIndex].flashingDims[flashDims].C);
                        }
                        if (EmailFlashes[flashIndex].flashingDims[flashDims].X != null && EmailFlashes[flashIndex].flashingDims[flashDims].X != "")
                        {
                            graph += "\nX:" + EmailFlashes[flashIndex].flashingDims[flashDims].X;
                            flashingLines.Add("X:" + EmailFlashes[flashIndex].flashingDims[flashDims].X);
                        }
                        if (EmailFlashes[flashIndex].flashingDims[flashDims].Y != null && EmailFlashes[flashIndex].flashingDims[flashDims].Y != "")
                        {
                            graph += "\nY:" + EmailFlashes[flashIndex].flashingDims[flashDims].Y;
                            flashingLines.Add("Y:" + EmailFlashes[flashIndex].flashingDims[flashDims].Y);
                        }
                        if (EmailFlashes[flashIndex].flashingDims[flashDims].Z != null && EmailFlashes[flashIndex].flashingDims[flashDims].Z != "")
                        {
                            graph += "\nZ:" + EmailFlashes[flashIndex].flashingDims[flashDims].Z;
                            flashingLines.Add("Z:" + EmailFlashes[flashIndex].flashingDims[flashDims].Z);
                        }

                        // Rows are indexed by position in FlashNoOff, and FlashLength and
                        // FlashReference are read at the same position. The three lists must
                        // therefore stay the same length.
                        for (int flashNO = 0; flashNO < EmailFlashes[flashIndex].flashingDims[flashDims].FlashNoOff.Count; flashNO++)
                        {
                            graph += "\nLength: ";
                            numberOffLabel = "Number Off: ";
                            referenceLabel = "Reference: ";

                            // Each column is right-aligned to a fixed width. A length of 2400
                            // becomes six spaces plus "2400". "Number Off: " (12 characters) is
                            // padded to 16, then the count to 5. "Reference: " (11 characters) is
                            // padded to 15, then the reference to 10.
                            lengthColumn = string.Format("{0,10}", EmailFlashes[flashIndex].flashingDims[flashDims].FlashLength[flashNO]);
                            numberOffColumn = string.Format("{0,16}", numberOffLabel);
                            numberOffColumn += string.Format("{0,5}", EmailFlashes[flashIndex].flashingDims[flashDims].FlashNoOff[flashNO]);
                            referenceColumn = string.Format("{0,15}", referenceLabel);
                            referenceColumn += string.Format("{0,10}", EmailFlashes[flashIndex].flashingDims[flashDims].FlashReference[flashNO]);

                            // In the body the row follows a "\nLength: " already appended above;
                            // in the PDF the same row gets its own "Length: " prefix.
                            graph = graph + lengthColumn + numberOffColumn + referenceColumn;
                            flashingLines.Add("Length: " + lengthColumn + numberOffColumn + referenceColumn);
                            
                        }
                        
                        
                    }
                    graph += "\n===============================\n";
                    flashingLines.Add("===============================");
                    
                    
                       

                }
            }

            


            // The company file is read again for the company block of the PDF and the email body,
            // with the same delete-or-alert handling as the first read.
            XmlSerializer CompSerial1 = new XmlSerializer(typeof(CompanyManagementInfo));
            StreamReader CompanyInfoMangement1;
            CompanyManagementInfo companymanagement1 = new CompanyManagementInfo();
            try
            {
                CompanyInfoMangement1 = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
                companymanagement1 = (CompanyManagementInfo)CompSerial1.Deserialize(CompanyInfoMangement1);
                CompanyInfoMangement1.Close();
            }

            catch
            {
                if (System.IO.File.Exists(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml"))
                {
                    System.IO.File.Delete(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
                }
                else 
                { new AlertDialog.Builder(this).SetTitle("Error").SetMessage("Company File Doesn't Exist").SetPositiveButton("OK", delegate { }).Show(); }   
            }
                    // The client file sits in the selected job's ProjectInfo folder. Its fields
                    // fill the job and client block in both outputs.
                    XmlSerializer ClientSerial1 = new XmlSerializer(typeof(Product));

                    // A missing or unreadable client file is reported, and the order goes out with
                    // the client's details blank, as with the company file.
                    StreamReader ClientName1 = null;
                    Product graph2 = new Product();
                    try
                    {
                        ClientName1 = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() +"/ProjectInfo/JobNoWithClientInfo.xml");
                        graph2 = (Product)ClientSerial1.Deserialize(ClientName1);
                        ClientName1.Close();
                    }
                    catch
                    {
                        if (ClientName1 != null)
                            ClientName1.Close();
                        new AlertDialog.Builder(this).SetTitle("Error").SetMessage("Client File Could Not Be Read").SetPositiveButton("OK", delegate { }).Show();
                    }

                    

                    // The company block, the job and client block and the per-flashing lines are
                    // handed to CreatePDF in that order.
                    companyLines.Add("Company Name: " + companymanagement1.CompanyName);
                    // The address, phone and email fields follow the name in the same order in the
                    // PDF and in the body text.
                    companyLines.Add("Address1: " + companymanagement1.Address1);
                    companyLines.Add("Address2: " + companymanagement1.Address2);
                    companyLines.Add("City: " + companymanagement1.City);
                    companyLines.Add("State: " + companymanagement1.State);
                    companyLines.Add("ZipCode: " + companymanagement1.ZipCode);
                    companyLines.Add("Phone: " + companymanagement1.Phone);
                    companyLines.Add("Fax: " + companymanagement1.Fax);
                    companyLines.Add("Mobile Phone: " + companymanagement1.MobilePhone);
                    companyLines.Add("Email: " + companymanagement1.SendersEmail);


                    // On-screen label plus edit box value, giving caption and value on one line.
                    customerLines.Add(EmailClassVariables.TextDate.Text + " " + EmailClassVariables.EditTextDate.Text);
                    customerLines.Add("Job Number: " + EmailClassVariables.spinnerJobNo.SelectedItem.ToString());
                    customerLines.Add("Client Name:  " + graph2.Cname);
                    customerLines.Add("Address 1: " + graph2.Address1);
                    customerLines.Add("Address 2: " + graph2.Address2);
                    customerLines.Add("City: " + graph2.City);
                    customerLines.Add("Site Address: " + graph2.SiteAddress);
                    customerLines.Add("Project: " + graph2.ProjectName);
                    customerLines.Add(EmailClassVariables.textDateReq.Text+" "+EmailClassVariables.EditTextDateReq.Text);
                    customerLines.Add(EmailClassVariables.TextOrder.Text+" "+EmailClassVariables.EditTextOrder.Text);
                    customerLines.Add(EmailClassVariables.TextDelivery.Text+" " + EmailClassVariables.EditTextDelivery.Text);
                    customerLines.Add(EmailClassVariables.textMob.Text+" " + EmailClassVariables.editTextMob.Text);
                // The old PDF is removed first, so the existence check after CreatePDF sees only a
                // file written by this send.
                if (System.IO.File.Exists(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Temp/ExactFlashing.pdf"))
                {
                    System.IO.File.Delete(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Temp/ExactFlashing.pdf");
                }
                    CreatePDF pdf = new CreatePDF();
                    // The three blocks go to CreatePDF as company lines, then job and client
                    // lines, then flashing lines.
                    pdf.ImagesAndGraphics(companyLines, customerLines, flashingLines);
                    // If CreatePDF did not leave a file at the Temp path, the email is sent
                    // without a PDF.
                    if (System.IO.File.Exists(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Temp/ExactFlashing.pdf"))
                    {
                        file = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory+"/documents/ExactFlashing/Temp/ExactFlashing.pdf");
                        Android.Net.Uri uri1 = Android.Net.Uri.FromFile(file);
                        uris.Add(uri1);
                    }                  
                // ActionSendMultiple takes its attachments as a list of parcelables under
                // ExtraStream, which is why the URIs were collected as IParcelable.
                emailIntent.PutParcelableArrayListExtra(Android.Content.Intent.ExtraStream, uris);

                if (EmailClassVariables.editTextEmail.Text.Contains(".") && EmailClassVariables.editTextEmail.Text.Contains("@"))
                {
                    // The CC address gets the same check. A CC that fails is simply left off while
                    // the email still goes to the To address.
                    if (EmailClassVariables.editTextEmailCC.Text.Contains(".") && EmailClassVariables.editTextEmailCC.Text.Contains("@"))
                    {
                        emailIntent.PutExtra(Android.Content.Intent.ExtraCc, new String[] { EmailClassVariables.editTextEmailCC.Text });
                    }

                    emailIntent.PutExtra(Android.Content.Intent.ExtraEmail, new String[] { EmailClassVariables.editTextEmail.Text });
                   
                    emailIntent.PutExtra(Android.Content.Intent.ExtraSubject, "Flashing Order - Job No: " + jobNumber);                   
                    // Body order: company block, separator, date, job and client block, the four
                    // order fields with their labels, separator, then the flashing text built in
                    // graph.
                    emailIntent.PutExtra(Android.Content.Intent.ExtraText, "Company Name:" + companymanagement1.CompanyName + "\nAddress1:" + companymanagement1.Address1 + "\nAddress2:" + companymanagement1.Address2 + "\nCity:" + companymanagement1.City + "\nState:" + companymanagement1.State + "\nZipCode:" + companymanagement1.ZipCode + "\nPhone:" + companymanagement1.Phone + "\nFax:" + companymanagement1.Fax + "\nMobile Phone:" + companymanagement1.MobilePhone + "\nSenders Email:" + companymanagement1.SendersEmail + "\n=======================\n\n\n" + EmailClassVariables.TextDate.Text + " " + EmailClassVariables.EditTextDate.Text + "\nJob Number:" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() +
                                                                     "\nClient Name:" + graph2.Cname + "\nAddress 1:" + graph2.Address1 + "\nAddress 2:" + graph2.Address2 + "\nCity:" + graph2.City + "\nSite Address:" + graph2.SiteAddress + "\nProject:" + graph2.ProjectName + "\n" +EmailClassVariables.textDateReq.Text+" " + EmailClassVariables.EditTextDateReq.Text + "\n" + EmailClassVariables.TextOrder.Text+" " + EmailClassVariables.EditTextOrder.Text + "\n" + EmailClassVariables.TextDelivery.Text+" " + EmailClassVariables.EditTextDelivery.Text + "\n" + EmailClassVariables.textMob.Text+" " + EmailClassVariables.editTextMob.Text + 
                                                                     "\n\n\n=======================\n" + graph);
                    // The rfc822 type asks Android to offer apps that handle email messages for
                    // this send.
                    emailIntent.SetType("message/rfc822");
                    StartActivity(emailIntent);
                }
                else
                    new AlertDialog.Builder(this).SetTitle("Error").SetMessage(" Invalid Email Address Check for '.' or '@' symbols").SetPositiveButton("OK", delegate { }).Show();




        }

        /// <summary>
        /// Writes the same two files as the Save button, without a dialog or navigation. It expects
        /// a job to be selected, since SelectedItem is used in every path.
        /// </summary>
        public void SaveDataBeforeSendingEmail()
        {
            XmlSerializer Secondserialization = new XmlSerializer(typeof(DataOnTheForm));
            StreamWriter file;
            string sdcardPath1 = Android.OS.Environment.ExternalStorageDirectory.Path;
            // Creates the EmailData folder if needed, so the form file can be written even for a
            // job that has never been saved.
            System.IO.Directory.CreateDirectory(sdcardPath1 + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData");
            DataOnTheForm graph = new DataOnTheForm(EmailClassVariables.EditTextDate.Text, EmailClassVariables.spinnerJobNo.SelectedItem.ToString(), EmailClassVariables.EditTextDateReq.Text, EmailClassVariables.EditTextOrder.Text, EmailClassVariables.EditTextDelivery.Text, EmailClassVariables.editTextMob.Text);
            file = new StreamWriter(sdcardPath1 + "/documents/ExactFlashing/Jobs/" + EmailClassVariables.spinnerJobNo.SelectedItem.ToString() + "/EmailData//EmailDataOnForJobNumber.xml");
            Secondserialization.Serialize(file, graph);
            file.Close();

            XmlSerializer serialization2 = new XmlSerializer(typeof(emailInfo));
            // As in Save and OnStop, the Email Info folder is not created here; the address file
            // is overwritten with the current To and CC text.
            StreamWriter file2 = new StreamWriter(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Email Info/emailLastEntered.xml");
            emailInfo graph1 = new emailInfo(EmailClassVariables.editTextEmail.Text, EmailClassVariables.editTextEmailCC.Text);
            serialization2.Serialize(file2, graph1);
            file2.Close();
                        


        }
    }
}
