/*
 * Builds the app's start screen and prepares its on-device storage each time the activity is
 * created. The static iTrial value picks the title, footer, image download addresses and how many
 * images count as already installed. The steps run in a fixed order: the folder tree is created
 * first, because the image count, the downloads and the company info file all read or write inside
 * it. Next the stored images are counted and, if too few, fetched. Then a default company info
 * file is written on first run, and the menu buttons are wired to open the other activities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;


using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;

using System.Text.RegularExpressions;

using System.Xml.Serialization;

namespace RoofFlash
{   
    [Activity(Label = "Exact Flashing", MainLauncher = true, Icon = "@drawable/ExactFlashingIcon")]
    public class Activity1 : Activity
    {
        /// <summary>
        /// Static, so every activity in the process sees the same value; 1 selects the trial title,
        /// footer and download addresses, 0 the full ones, and any other value leaves the layout's
        /// default text and the two addresses empty.
        /// </summary>
        public static int iTrial = 1;
        public Android.App.AlertDialog.Builder update;

        /// <summary>
        /// Does all of its work synchronously on the UI thread, including the image downloads and
        /// the file write.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            SetContentView(Resource.Layout.Main);

            String sUrlNameMM = "";
            String sUrlName = "";

            // Set to true on every launch, before any other screen can open, so each later screen
            // starts with this shared flag already set.
            RoofFlash.editFlash.GlobalVariables.EditBeenClicked = true;

            TextView tvLabel = FindViewById<TextView>(Resource.Id.tvTitle);
            TextView tvFooter1 = FindViewById<TextView>(Resource.Id.tvFooter);


            // Applied before either title text is chosen, so the same size covers the normal title
            // and the "UPDATING" message shown during downloads.
            tvLabel.TextSize = 28;

            if(iTrial == 0)
            {
            tvLabel.Text = "Exact Flashing Software";
            tvFooter1.Text = "Copyright © ObvaLor Group Ltd 2014 All rights reserved";
            }
            else if (iTrial == 1)
            {
                tvLabel.Text = "    Exact Flashing Trial";
                tvFooter1.Text = "Exact Flashing Full Version Available on Google PlayStore\nCopyright © ObvaLor Group Ltd 2014 All rights reserved";
            }

            try 
            {
                // CreateDirectory also builds any missing parent folders and does nothing when a
                // folder already exists, so running this on every launch leaves earlier files
                // untouched.
                System.IO.Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/");
                System.IO.Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/");
                System.IO.Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/");
                System.IO.Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Email Info/");
                System.IO.Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Projects/");
                System.IO.Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/");
                System.IO.Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Images/English/");
                System.IO.Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Images/MM/");
                System.IO.Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Temp/");
            } 
            catch (Exception e) 
            {
                // The exception text is shown to the user, but the rest of OnCreate still runs, so
                // later steps that rely on these folders may fail too.
                String Error = String.Format("** Error 1055** Create Directory failed" + System.Environment.NewLine + "{0}",e.ToString());
                AlertDialog.Builder alert1055 = new AlertDialog.Builder(this);
                alert1055.SetTitle("Error");
                alert1055.SetMessage(Error);
                alert1055.SetPositiveButton("OK", (senderAlert, args) =>
                {
                    return;
                });
                alert1055.Show();
            }

    // Download images
            Management download = new Management();

            List<String> result = new List<String>();
            // The search covers all subfolders of Images, so English and MM pictures are counted
            // together, while Temp sits outside Images and is not counted.
            DirectoryInfo di = new DirectoryInfo(Android.OS.Environment.ExternalStorageDirectory + "/documents/ExactFlashing/Images/");
            foreach (var fi in di.GetFiles("*.png*", SearchOption.AllDirectories))
            {
                result.Add(fi.Name);
            }
            
            // The full version downloads while six or fewer images are found, so with 6 files it
            // downloads and with 7 it skips; the trial downloads only when none are found at all.
            if ((iTrial == 0 && result.Count <= 6) ||    // Number of original Flashing images
                    (iTrial == 1 && result.Count <= 0))
                {
                    try
                    {
                        tvLabel.Text = "UPDATING FLASHING IMAGES PLEASE WAIT.........";
                    
                        // Show returns at once without waiting for OK, so the downloads below
                        // start while this dialog is still open.
                        AlertDialog.Builder myAlert = new AlertDialog.Builder(this);
                        myAlert.SetTitle("Information");
                        myAlert.SetMessage("Downloading Flashing Images\nClick OK to Continue...");      
                        myAlert.SetPositiveButton("OK", (senderAlert, args) =>
                        {
                            return;
                        });
                        myAlert.Show();

                        // Both addresses keep their empty starting values if iTrial is neither 0
                        // nor 1.
                        if (iTrial == 0)
                        {
                            sUrlNameMM = "http://www.obvalor.example/ExactFlashing/Standard/MM/";
                            sUrlName = "http://www.obvalor.example/ExactFlashing/Standard/English/";
                        }
                        else if (iTrial == 1)
                        {
                            sUrlNameMM = "http://www.obvalor.example/ExactFlashing/Trial/MM/";
                            sUrlName = "http://www.obvalor.example/ExactFlashing/Trial/English/";
                        }
                        // Temp is passed to both calls and the destination folder changes, so the
                        // English set and the MM set are fetched one after the other through the
                        // same working folder.
                        string sLocPath = Android.OS.Environment.ExternalStorageDirectory + "/documents/ExactFlashing/Temp/";
                        string sLocPathEn = Android.OS.Environment.ExternalStorageDirectory + "/documents/ExactFlashing/Images/English/";
                        string sLocPathMM = Android.OS.Environment.ExternalStorageDirectory + "/documents/ExactFlashing/Images/MM/";

                        /*English Images*/
                        download.downloadAndRead(sUrlName, sLocPath, sLocPathEn);

                        /*Metric Images*/
                        download.downloadAndRead(sUrlNameMM, sLocPath, sLocPathMM);

                        // Puts back the normal title in place of the updating message once both
                        // downloads return.
                        if (iTrial == 0)
                        {
                            tvLabel.Text = "Exact Flashing Software";
                        }
                        else if (iTrial == 1)
                        {
                            tvLabel.Text = "    Exact Flashing Trial";
                        }
                    }
                    catch
                    {
                        AlertDialog.Builder DownloadError = new AlertDialog.Builder(this);
                        DownloadError.SetTitle("Error");
                        DownloadError.SetMessage("Download Failed");
                        DownloadError.SetPositiveButton("OK", (senderAlert, args) =>
                        {
                            return;
                        });
                        DownloadError.Show();
                        // The title is reset here too, so the updating message never stays after a
                        // failed download.
                        if (iTrial == 0)
                        {
                            tvLabel.Text = "Exact Flashing Software";
                        }
                        else if (iTrial == 1)
                        {
                            tvLabel.Text = "    Exact Flashing Trial";
                        }
                    }
                }

    /*  FIRST TIME SETUP*/
                CompanyManagementInfo companyInfo = new CompanyManagementInfo();
                // The file is written only when it is absent, so an existing company info file is
                // never overwritten by these defaults.
                if (!File.Exists(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml"))   // Checks if file exists. If not create new file.
                {
                    XmlSerializer serialCompanyInfo = new XmlSerializer(typeof(CompanyManagementInfo));
                    var sdCardPath = Android.OS.Environment.ExternalStorageDirectory.Path;
                    // Path.Combine is given a single string here, so it returns that string
                    // unchanged and the paths come from plain concatenation.
                    var filePath = System.IO.Path.Combine(sdCardPath + "/documents/ExactFlashing/Company Info");
                    var filePathCompany = System.IO.Path.Combine(filePath + "/CompanyInfo.xml");
                    // The first argument sets the language to "English" and the other ten fields
                    // start as empty strings.
                    companyInfo = new CompanyManagementInfo("English", "", "", "", "", "", "", "", "", "", "");
                    // The false argument opens the file for overwrite rather than append, and the
                    // stream is closed after Serialize so the XML is flushed to disk.
                    var stream = new System.IO.StreamWriter(filePathCompany, false);
                    serialCompanyInfo.Serialize(stream, companyInfo);      // Save infomation to file
                    stream.Close();
                }
               

    /*First Time Set up END*/

                Button buttonJob = FindViewById<Button>(Resource.Id.btnJob);
                Button buttonDraw = FindViewById<Button>(Resource.Id.btnDraw);
                Button buttonEdit = FindViewById<Button>(Resource.Id.btnEditP);
                Button buttonUpdate = FindViewById<Button>(Resource.Id.btnEditC);
                Button buttonPlans = FindViewById<Button>(Resource.Id.btnPlans);
                Button buttonEmail = FindViewById<Button>(Resource.Id.btnEmail);

                // Hidden on launch, so users reach only the other five buttons, although a click
                // handler is still attached below.
                buttonEdit.Visibility = ViewStates.Gone;

                // Each handler opens the target activity by type alone and passes no extras, so
                // the target screens load their own state.
                buttonJob.Click += (sender, e) => { StartActivity(typeof(JobEntry)); };

                buttonDraw.Click += (sender, e) => { StartActivity(typeof(DrawFlashing)); };

                buttonEmail.Click += (sender, e) => { StartActivity(typeof(RoofFlash.Resources.Values.Email)); };

                buttonUpdate.Click += (sender, e) => { StartActivity(typeof(Management)); };

                buttonPlans.Click += (sender, e) => { StartActivity(typeof(editFlash)); };

                buttonEdit.Click += (sender, e) => { StartActivity(typeof(DrawFlashing)); };

           }
    }
}
