/*
 * Runs the job screen. The user either picks an existing job from a spinner, whose entries are the
 * folder names under the Jobs directory on external storage, or presses New Job and types a
 * number, then edits client details and saves them as JobNoWithClientInfo.xml in that job's
 * ProjectInfo folder. Controls and flags live in static fields of GlobalVariables so the handlers
 * share them, and DefineandExecute must fill those fields first. The chosen spinner position is
 * kept in editFlash.GlobalVariables.PositionOfJobIDSpinner and read back to reopen on the same
 * job.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Xml.Serialization;

namespace RoofFlash
{
    [Activity(Label = "Job Entry")]
    public class JobEntry : Activity
    {
        /// <summary>
        /// All my global variables
        /// </summary>
        public class GlobalVariables
        {
            /// <summary>
            /// All variables for the JobEntry form
            /// </summary>
            public static string JobNumberLastSelected = "";
            /// <summary>
            /// Static, so each new JobEntry replaces these references with its own views when
            /// DefineandExecute runs.
            /// </summary>
            public static EditText editTextJobEntry;
            public static EditText editTextClientName;
            public static EditText editTextAddress1;
            public static EditText editTextAddress2;
            public static EditText editTextCity;
            public static EditText editTextSiteAddress;
            public static EditText editTextProject;
            public static TextView TextSelectExistingJob;
            public static TextView textTitleVersion;
            /// <summary>
            /// Set by New Job and cleared after a save with a typed number and on Back; while true,
            /// a blank number box is refused instead of saving over the spinner's job.
            /// </summary>
            public static bool newJobSelected = false;
            /// <summary>
            /// The spinner to hold the Job Numbers
            /// </summary>
            public static Spinner spinnerJobNo;
        }

        /// <summary>
        /// Looks up every shared control in the current layout; it must run after SetContentView,
        /// or FindViewById finds nothing and the later handlers hit null fields.
        /// </summary>
        public void DefineandExecute()
        {
            //define all controls
            JobEntry.GlobalVariables.editTextJobEntry = FindViewById<EditText>(Resource.Id.editText1);
            JobEntry.GlobalVariables.editTextClientName = FindViewById<EditText>(Resource.Id.editTextClientName);
            JobEntry.GlobalVariables.editTextAddress1 = FindViewById<EditText>(Resource.Id.editTextAddress1);
            JobEntry.GlobalVariables.editTextAddress2 = FindViewById<EditText>(Resource.Id.editTextAddress2);
            JobEntry.GlobalVariables.editTextCity = FindViewById<EditText>(Resource.Id.editTextCity);
            JobEntry.GlobalVariables.editTextSiteAddress = FindViewById<EditText>(Resource.Id.editTextSiteAddress);
            JobEntry.GlobalVariables.editTextProject = FindViewById<EditText>(Resource.Id.editTextProject);
            JobEntry.GlobalVariables.textTitleVersion = FindViewById<TextView>(Resource.Id.textTitleVersion);
            JobEntry.GlobalVariables.TextSelectExistingJob = FindViewById<TextView>(Resource.Id.TextSelectExistingJob);
            JobEntry.GlobalVariables.spinnerJobNo = FindViewById<Spinner>(Resource.Id.spinnerJobNo);
        }

        /// <summary>
        /// Runs when a job is picked: remembers its position for editFlash and the next visit,
        /// makes sure the job's ProjectInfo folder exists so a later save has somewhere to write,
        /// and loads the stored client details into the fields.
        /// </summary>
        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            editFlash.GlobalVariables.PositionOfJobIDSpinner = JobEntry.GlobalVariables.spinnerJobNo.SelectedItemPosition;

            Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/" + JobEntry.GlobalVariables.spinnerJobNo.SelectedItem.ToString() + "/ProjectInfo/");
            string pathToRead = Android.OS.Environment.ExternalStorageDirectory.Path;
            pathToRead += "/documents/ExactFlashing/";
            if (JobEntry.GlobalVariables.spinnerJobNo.SelectedItem.ToString() != null)
            {
                // Any read or parse failure blanks the fields, so a job without a readable
                // JobNoWithClientInfo.xml does not show, and then save, another job's details.
                StreamReader reader1 = null;
                try
                {
                    /// read the file
                    XmlSerializer serializer1 = new XmlSerializer(typeof(Product));
                    // The file holds one serialized Product, with element names taken from the
                    // XmlElement attributes on its fields.
                    reader1 = new StreamReader(pathToRead + "/Jobs/" + JobEntry.GlobalVariables.spinnerJobNo.SelectedItem.ToString() + "/ProjectInfo/JobNoWithClientInfo.xml");
                    Product client = new Product();
                    client = (Product)serializer1.Deserialize(reader1);
                    JobEntry.GlobalVariables.editTextClientName.Text = client.Cname;
                    JobEntry.GlobalVariables.editTextAddress1.Text = client.Address1;
                    JobEntry.GlobalVariables.editTextAddress2.Text = client.Address2;
                    JobEntry.GlobalVariables.editTextCity.Text = client.City;
                    JobEntry.GlobalVariables.editTextSiteAddress.Text = client.SiteAddress;
                    JobEntry.GlobalVariables.editTextProject.Text = client.ProjectName;
                    reader1.Close();
                }
                catch
                {
                    if (reader1 != null)
                        reader1.Close();
                    JobEntry.GlobalVariables.editTextClientName.Text = "";
                    JobEntry.GlobalVariables.editTextAddress1.Text = "";
                    JobEntry.GlobalVariables.editTextAddress2.Text = "";
                    JobEntry.GlobalVariables.editTextCity.Text = "";
                    JobEntry.GlobalVariables.editTextSiteAddress.Text = "";
                    JobEntry.GlobalVariables.editTextProject.Text = "";
                }
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the "main" layout resource       
            SetContentView(Resource.Layout.JobEntry);

            // Create your application here			
            DefineandExecute();
            // A value of 1 only changes the title text; nothing else on this screen reads
            // Activity1.iTrial.
            if (Activity1.iTrial == 1)
            {
                JobEntry.GlobalVariables.textTitleVersion.Text = "Exact Flashing Trial";
            }
            // One serializer for Product, built once here and reused by the save handler.
            XmlSerializer serialization = new XmlSerializer(typeof(Product));

            // TextJobEntry and SelectExistingJobText are shown or hidden together with the
            // job-number box and the spinner.
            TextView TextJobEntry = FindViewById<TextView>(Resource.Id.textView1);
            TextView SelectExistingJobText = FindViewById<TextView>(Resource.Id.TextSelectExistingJob);
            TextView textClientView = FindViewById<TextView>(Resource.Id.textView2);
            TextView textAddress1 = FindViewById<TextView>(Resource.Id.textAddress1);
            TextView textAddress2 = FindViewById<TextView>(Resource.Id.textAddress2);
            TextView textCity = FindViewById<TextView>(Resource.Id.textCity);
            TextView textSiteAddress = FindViewById<TextView>(Resource.Id.textSiteAddress);
            TextView textProject = FindViewById<TextView>(Resource.Id.textProject);

            //define all buttons
            Button btnNewJob = FindViewById<Button>(Resource.Id.button1);
            Button btnSaveJob = FindViewById<Button>(Resource.Id.buttonSave);


            //Create directory for all data
            string sdCardPath = Android.OS.Environment.ExternalStorageDirectory.Path;
            // If the folders cannot be made, the error is shown and OnCreate returns early, so no
            // button handlers are attached.
            try
            {
                if (!Directory.Exists(sdCardPath + "/documents/ExactFlashing/"))
                {
                    Directory.CreateDirectory(sdCardPath + "/documents/ExactFlashing/");
                }
                Directory.CreateDirectory(sdCardPath + "/documents/ExactFlashing/Jobs/");
            }
            catch (Exception e)
            {
                string m_sMessage = string.Format("** Error 1121** Create Directory failed" + System.Environment.NewLine + "{0}", e.ToString());

                new AlertDialog.Builder(this)
                .SetTitle("Error")
                .SetMessage(m_sMessage)
                .SetPositiveButton("OK", (senderBb, args) =>
                {
                })
                .Show();
                return;
            }

            // From here on sdCardPath ends with a slash, so later paths append 'Jobs/' directly.
            sdCardPath += "/documents/ExactFlashing/";

            JobEntry.GlobalVariables.TextSelectExistingJob.Text = "Or Select Existing Job";

            // New Job swaps the spinner for the number box, clears the client fields so nothing
            // carries over from the selected job, and sets the flag that blocks a blank save over
            // that job.
            btnNewJob.Click += (sender, e) =>
            {
                JobEntry.GlobalVariables.editTextJobEntry.Visibility = ViewStates.Visible; // Show
                TextJobEntry.Visibility = ViewStates.Visible;
                SelectExistingJobText.Visibility = ViewStates.Gone;
                JobEntry.GlobalVariables.spinnerJobNo.Visibility = ViewStates.Gone;
                JobEntry.GlobalVariables.editTextClientName.Text = "";
                JobEntry.GlobalVariables.editTextAddress1.Text = "";
                JobEntry.GlobalVariables.editTextAddress2.Text = "";
                JobEntry.GlobalVariables.editTextCity.Text = "";
                JobEntry.GlobalVariables.editTextSiteAddress.Text = "";
                JobEntry.GlobalVariables.editTextProject.Text = "";
                JobEntry.GlobalVariables.newJobSelected = true;
                JobEntry.GlobalVariables.editTextJobEntry.RequestFocus();
            };

        //retrieve the Jobs from the Directory
		List<string> JobItems = new List<string>();
        // Each top-level folder under Jobs is one job, and its name is the job number. The Jobs
        // folder was made above, so there is always one to list.
        DirectoryInfo d = new DirectoryInfo(sdCardPath + "Jobs/");
        foreach (var file in d.GetDirectories("*.*", SearchOption.TopDirectoryOnly))
        {
            JobItems.Add(file.Name);
            // The number box is hidden as soon as one job exists, so with existing jobs a number
            // can only be typed after New Job; with none it stays visible.
            JobEntry.GlobalVariables.editTextJobEntry.Visibility = ViewStates.Gone;
            TextJobEntry.Visibility = ViewStates.Gone;
        }

        //list the Jobs in the dropdown box
        var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, JobItems);
        adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
        JobEntry.GlobalVariables.spinnerJobNo.Adapter = adapter;
        // With no jobs the spinner and its label are hidden too, leaving only the number box.
        if (JobEntry.GlobalVariables.spinnerJobNo.Count <= 0)
        {
            JobEntry.GlobalVariables.spinnerJobNo.Visibility = ViewStates.Gone;
            JobEntry.GlobalVariables.TextSelectExistingJob.Visibility = ViewStates.Gone;
        }

        //retain length drop down position
        JobEntry.GlobalVariables.spinnerJobNo.SetSelection(editFlash.GlobalVariables.PositionOfJobIDSpinner);
        // The handler is attached after the stored position is restored; from then on every
        // selection writes its position back to the shared field.
        JobEntry.GlobalVariables.spinnerJobNo.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected);

        // With a blank number box Save overwrites the selected job's file; otherwise it creates
        // the typed job's folder and file, refreshes the spinner and records the new job's
        // position.
        btnSaveJob.Click += (sender, e) =>
            {
                // Product is built from the field texts as they stand, before the job number is
                // checked.
                Product client = new Product(JobEntry.GlobalVariables.editTextClientName.Text, JobEntry.GlobalVariables.editTextAddress1.Text,
                    JobEntry.GlobalVariables.editTextAddress2.Text, JobEntry.GlobalVariables.editTextCity.Text, JobEntry.GlobalVariables.editTextSiteAddress.Text, JobEntry.GlobalVariables.editTextProject.Text);
                // A blank job-number box means "save over the job selected in the spinner", unless
                // New Job was pressed or there is no job to save over, in which case a blank
                // number is refused.
                if (JobEntry.GlobalVariables.editTextJobEntry.Text == "")
                {
                    // SelectedItem is null when the spinner has no entries, which sends a blank
                    // save to the error branch.
                    if (JobEntry.GlobalVariables.newJobSelected == false && JobEntry.GlobalVariables.spinnerJobNo.SelectedItem != null)
                    {
                        StreamWriter XMLFile;
                        // StreamWriter creates or truncates the file, so the job's earlier client
                        // details are replaced in full.
                        XMLFile = new StreamWriter(sdCardPath + "Jobs/" + JobEntry.GlobalVariables.spinnerJobNo.SelectedItem.ToString() + "/ProjectInfo/JobNoWithClientInfo.xml");
                        serialization.Serialize(XMLFile, client);
                        XMLFile.Close();
                        // Show returns at once; the return below ends the handler, and Activity1
                        // starts only when OK is tapped.
                        new AlertDialog.Builder(this)
                        .SetTitle("Information")
                        .SetMessage("Saved Successfully")
                        .SetPositiveButton("OK", (senderBb, args) =>
                        {
                            this.StartActivity(typeof(Activity1));
                        })
                        .Show();
                        return;
                    }
                    else
                    {
                        new AlertDialog.Builder(this)
                        .SetTitle("Error")
                        .SetMessage("You Cannot Have a Blank Job")
                        .SetPositiveButton("OK", (senderBb, args) =>
                        {
                            this.StartActivity(typeof(Activity1));
                        })
                        .Show();
                        return;
                    }
                }

                // CreateDirectory makes the job and ProjectInfo folders in one call and does
                // nothing if they exist, so typing an existing number replaces that job's client
                // file.
                Directory.CreateDirectory(sdCardPath + "Jobs/" + JobEntry.GlobalVariables.editTextJobEntry.Text + "/ProjectInfo/");

                StreamWriter XMLFile1;
                XMLFile1 = new StreamWriter(sdCardPath + "/Jobs/" + JobEntry.GlobalVariables.editTextJobEntry.Text + "/ProjectInfo/JobNoWithClientInfo.xml");
                serialization.Serialize(XMLFile1, client);
                XMLFile1.Close();

                //Job Synch
                JobItems = new List<string>();
                // The folders are listed again so the new job appears in the spinner, under the
                // same rule as in OnCreate.
                d = new DirectoryInfo(sdCardPath + "Jobs/");
                foreach (var file in d.GetDirectories("*.*", SearchOption.TopDirectoryOnly))
                {
                    JobItems.Add(file.Name);
                }

                adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, JobItems);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                JobEntry.GlobalVariables.spinnerJobNo.Adapter = adapter;

                //Remember the position of the new job for editFlash
                for (int i = 0; i < JobEntry.GlobalVariables.spinnerJobNo.Count; i++)
                {
                    // The position is found by name rather than assumed: if the listing reads A1,
                    // C3, D4 after adding C3, position 1 is stored.
                    if (JobEntry.GlobalVariables.spinnerJobNo.GetItemAtPosition(i).ToString() == JobEntry.GlobalVariables.editTextJobEntry.Text)
                    {
                        editFlash.GlobalVariables.PositionOfJobIDSpinner = i;
                    }
                }
                new AlertDialog.Builder(this)
                .SetTitle("Information")
                .SetMessage("Saved Successfully")
                .SetPositiveButton("OK", (senderBb, args) =>
                {
                    this.StartActivity(typeof(Activity1));
                })
                .Show();
                // Runs right after the dialog opens, not after OK, so the flag is cleared even if
                // OK is never tapped.
                JobEntry.GlobalVariables.newJobSelected = false;
				return;
        };
		}

        public override void OnBackPressed()
        {
            // The base call finishes this screen; clearing the flag lets the next visit save over
            // a selected job, and Activity1 is then opened explicitly.
            base.OnBackPressed();
            JobEntry.GlobalVariables.newJobSelected = false;
            this.StartActivity(typeof(Activity1));
        }
    }
}
