/*
 * Shows a form for company details and a measurement choice, and keeps its views in the static
 * DefineVariablesManagement holder so every handler can reach them. OnCreate fills the spinner
 * with the subfolder names of the Images directory, then restores the form from CompanyInfo.xml,
 * deleting that file if it can't be read. Save can download image updates first, then writes the
 * form back to the same file and moves to Activity1. OnStop writes the file again, so the form is
 * stored whenever the activity stops.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Net;

namespace RoofFlash
{
	[Activity (Label = "Management")]			
	public class Management : Activity
	{
		/// <summary>
		/// Binds each view from the management layout to its static slot. It has to run after
		/// SetContentView, because before that FindViewById finds no views, the slots stay null,
		/// and later Text accesses throw.
		/// </summary>
		public void ExecuteFunctions()
		{
			DefineVariablesManagement.txtCompany = FindViewById<TextView>(Resource.Id.textCompany);
			DefineVariablesManagement.txtAddress1 = FindViewById<TextView>(Resource.Id.textAdd1);
			DefineVariablesManagement.txtAddress2 = FindViewById<TextView>(Resource.Id.textAdd2);
			DefineVariablesManagement.txtCity = FindViewById<TextView>(Resource.Id.textCity);
			DefineVariablesManagement.txtState = FindViewById<TextView>(Resource.Id.textState);
			DefineVariablesManagement.txtZipCode = FindViewById<TextView>(Resource.Id.textZipCode);
			DefineVariablesManagement.txtPhone = FindViewById<TextView>(Resource.Id.textPhone);
			DefineVariablesManagement.txtFax = FindViewById<TextView>(Resource.Id.textFax);
			DefineVariablesManagement.txtMobilePhone = FindViewById<TextView>(Resource.Id.textMobile);
			DefineVariablesManagement.txtEmail = FindViewById<TextView>(Resource.Id.textEmail);
			DefineVariablesManagement.EditTxtCompany = FindViewById<EditText>(Resource.Id.editTextCompany);
			DefineVariablesManagement.EditTxtAddress1 = FindViewById<EditText>(Resource.Id.editTextAdd);
			DefineVariablesManagement.EditTxtAddress2 = FindViewById<EditText>(Resource.Id.editTextAdd2);
			DefineVariablesManagement.EditTxtCity = FindViewById<EditText>(Resource.Id.editTextCity);
			DefineVariablesManagement.EditTxtState = FindViewById<EditText>(Resource.Id.editTextState);
			DefineVariablesManagement.EditTxtZipCode = FindViewById<EditText>(Resource.Id.editTextZipCode);
			DefineVariablesManagement.EditTxtPhone = FindViewById<EditText>(Resource.Id.editTextPhone);
			DefineVariablesManagement.EditTxtFax = FindViewById<EditText>(Resource.Id.editTextFax);
			DefineVariablesManagement.EditTxtMobilePhone = FindViewById<EditText>(Resource.Id.editTextMobile);
			DefineVariablesManagement.EditTxtEmail = FindViewById<EditText>(Resource.Id.editTextEmail);
			DefineVariablesManagement.editTxtCheckForUpdates = FindViewById<EditText>(Resource.Id.editTextUpdate);
			DefineVariablesManagement.spinMeasureMent = FindViewById<Spinner>(Resource.Id.spinnerMeasurements);			
		}
		/// <summary>
		/// Keeps globalUOM in step with the spinner. Both save paths read globalUOM rather than the
		/// spinner, so a selection only reaches the file through this handler.
		/// </summary>
		void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			DefineVariablesManagement.globalUOM = DefineVariablesManagement.spinMeasureMent.SelectedItem.ToString();	
		}		
		
		protected override void OnCreate(Bundle bundle)
		{					
			base.OnCreate(bundle);
			
			SetContentView(Resource.Layout.management);
			
			ExecuteFunctions();
						
			// Starts the update field as "No", which has two characters, so the Save handler's
			// length check treats it as no update request.
			DefineVariablesManagement.editTxtCheckForUpdates.Text = "No";
			
			TextView textViewTitle = FindViewById<TextView>(Resource.Id.textTitle);
			TextView textViewVersion = FindViewById<TextView>(Resource.Id.textVersion);
			
			textViewTitle.TextSize = 28;
			
			// Activity1.iTrial selects the title text, and any value other than 0 or 1 leaves the
			// layout's own title in place.
			if (Activity1.iTrial == 1)
			{
				textViewTitle.Text = "Exact Flashing Trial";
				textViewVersion.Text = "Version 2.0.091215";
			}
			
			if (Activity1.iTrial == 0)
			{
				textViewTitle.Text = "Exact Flashing Software";
				textViewVersion.Text = "Version 2.0.091215";
			}
			
			XmlSerializer ser = new XmlSerializer(typeof(CompanyManagementInfo));
			List<string> list = new List<string>();
			
			// Images For List Box List
			System.IO.DirectoryInfo dirImageBtn = new System.IO.DirectoryInfo(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Images/");
			// Each subfolder name becomes a unit-of-measure option, so the spinner lists exactly
			// the folders found. GetDirectories throws if the Images folder is missing, and no try
			// here surrounds it.
			foreach(System.IO.DirectoryInfo curFile in dirImageBtn.GetDirectories())
			{    
				list.Add(curFile.Name);
			}

			var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, list);
			adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			DefineVariablesManagement.spinMeasureMent.Adapter = adapter;
			// The handler is attached before the saved file is read, so the selection restored
			// from the file also updates globalUOM through the handler.
			DefineVariablesManagement.spinMeasureMent.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs> (spinner_ItemSelected);
			
			string sdCardPath = Android.OS.Environment.ExternalStorageDirectory.Path;
			// Path.Combine with a single argument returns it unchanged, so these paths come from
			// plain concatenation. filename is the same CompanyInfo.xml that the reader below
			// opens and that Save and OnStop overwrite.
			string companyFolder = System.IO.Path.Combine(sdCardPath + "/documents/ExactFlashing/Company Info");
			string filename = System.IO.Path.Combine(companyFolder + "/CompanyInfo.xml");
			

			{				
				Button btnSave = FindViewById<Button>(Resource.Id.btn_Save);
											
				XmlSerializer sr = new XmlSerializer(typeof(CompanyManagementInfo));
				
				{					
					{
						StreamReader XMLFile = null;
						try
						{
							XMLFile = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
							CompanyManagementInfo company = new CompanyManagementInfo();
							
							// Reads the XMLFile information just one time on startup 
							company = (CompanyManagementInfo) sr.Deserialize(XMLFile);
							
							// Selects the spinner entry whose text equals the saved UOM. If no
							// entry matches, as when the saved UOM names a folder that is no
							// longer present, the spinner keeps its default position.
							for (int i = 0; i < DefineVariablesManagement.spinMeasureMent.Count; i++)
							{
							    if (DefineVariablesManagement.spinMeasureMent.GetItemAtPosition(i).ToString() == company.UOM)
							    {
							        DefineVariablesManagement.spinMeasureMent.SetSelection(i);
							    }
							}
				
							DefineVariablesManagement.EditTxtCompany.Text = company.CompanyName;
							DefineVariablesManagement.EditTxtAddress1.Text = company.Address1;
							DefineVariablesManagement.EditTxtAddress2.Text = company.Address2;
							DefineVariablesManagement.EditTxtCity.Text = company.City;
							DefineVariablesManagement.EditTxtState.Text = company.State;
							DefineVariablesManagement.EditTxtZipCode.Text = company.ZipCode;
							DefineVariablesManagement.EditTxtPhone.Text = company.Phone;
							DefineVariablesManagement.EditTxtFax.Text = company.Fax;
							DefineVariablesManagement.EditTxtMobilePhone.Text = company.MobilePhone;
							DefineVariablesManagement.EditTxtEmail.Text = company.SendersEmail;
							
							XMLFile.Close();
						}
						catch
						{
							//Delete the file if it does not load, most likely because file is formatted incorrectly
							if (XMLFile != null)
								XMLFile.Close();
							// A missing file also lands in this catch, and then there is nothing
							// to delete, so a first run leaves the fields as the layout defines
							// them.
							if (System.IO.File.Exists(filename))
			 				{
								System.IO.File.Delete(filename);
							}
							
						}
					}
				}
				
				btnSave.Click += delegate
                {
					// Only a value longer than four characters requests an update, so the default
					// "No" skips it. A value such as "Release5" becomes the folder segment in both
					// download URLs.
					if(DefineVariablesManagement.editTxtCheckForUpdates.Text.Length > 4)
					{
						try
						{
							string httpMM = @"http://www.updates.example/ExactFlashing/" + DefineVariablesManagement.editTxtCheckForUpdates.Text + "/MM/";
							string httpEnglish = @"http://www.updates.example/ExactFlashing/" + DefineVariablesManagement.editTxtCheckForUpdates.Text + "/English/";
							string destinationSaveReadMe = Android.OS.Environment.ExternalStorageDirectory + "/documents/ExactFlashing/Temp/";
							string destinationSaveEnglish = Android.OS.Environment.ExternalStorageDirectory + "/documents/ExactFlashing/Images/English/";
							string destinationSaveMM = Android.OS.Environment.ExternalStorageDirectory + "/documents/ExactFlashing/Images/MM/";
							// English files go first. If that call throws, the MM download is not
							// attempted and the catch below shows the alert.
							downloadAndRead(httpEnglish, destinationSaveReadMe, destinationSaveEnglish);
							downloadAndRead(httpMM, destinationSaveReadMe, destinationSaveMM);
						}
						catch
						{
							// The alert does not stop the handler, so the form is still saved
							// below after the alert is shown.
							new AlertDialog.Builder (this).SetTitle("Error").SetMessage ("Update Failed").SetPositiveButton ("OK", delegate
							{			
								return;
							}).Show();		
						
						}
					}					
					
					// Arguments follow the constructor's field order. The UOM comes from
					// globalUOM, which stays empty if the spinner never reported a selection.
					CompanyManagementInfo company = new CompanyManagementInfo(
						DefineVariablesManagement.globalUOM,
						DefineVariablesManagement.EditTxtCompany.Text,
						DefineVariablesManagement.EditTxtAddress1.Text,
						DefineVariablesManagement.EditTxtAddress2.Text,
						DefineVariablesManagement.EditTxtCity.Text,
						DefineVariablesManagement.EditTxtState.Text,
						DefineVariablesManagement.EditTxtZipCode.Text,
						DefineVariablesManagement.EditTxtPhone.Text,
						DefineVariablesManagement.EditTxtFax.Text,
						DefineVariablesManagement.EditTxtMobilePhone.Text,
						DefineVariablesManagement.EditTxtEmail.Text);			 
			 		
			        // A StreamWriter given only a path overwrites any existing file. It throws if
			        // the Company Info folder does not exist, since no shown step creates that
			        // folder.
			        StreamWriter XMLFile = new StreamWriter(filename);
					ser.Serialize(XMLFile, company);
					XMLFile.Close();
					
					// OK starts Activity1 as a new activity, and this activity is not finished
					// here.
					new AlertDialog.Builder(this).SetTitle("Information").SetMessage("Data Was Saved Successfully").SetPositiveButton("OK", delegate
					{			
						// Returns to Main Menu Activity
						StartActivity(typeof(Activity1));								
					}).Show();				
                };
			}
        }			
		/// <summary>
		/// Saves the form every time the activity stops, both after Save and when the user leaves
		/// without pressing it. It relies on the static views that OnCreate bound.
		/// </summary>
		protected override void OnStop()
		{
			base.OnStop();			
			
			XmlSerializer ser = new XmlSerializer(typeof(CompanyManagementInfo));
			
			string sdCardPath = Android.OS.Environment.ExternalStorageDirectory.Path;
			string companyFolder = System.IO.Path.Combine(sdCardPath + "/documents/ExactFlashing/Company Info");
			string filename = System.IO.Path.Combine(companyFolder + "/CompanyInfo.xml");
			
			
			CompanyManagementInfo company = new CompanyManagementInfo(
					DefineVariablesManagement.globalUOM,
					DefineVariablesManagement.EditTxtCompany.Text,
					DefineVariablesManagement.EditTxtAddress1.Text,
					DefineVariablesManagement.EditTxtAddress2.Text,
					DefineVariablesManagement.EditTxtCity.Text,
					DefineVariablesManagement.EditTxtState.Text,
					DefineVariablesManagement.EditTxtZipCode.Text,
					DefineVariablesManagement.EditTxtPhone.Text,
					DefineVariablesManagement.EditTxtFax.Text,
					DefineVariablesManagement.EditTxtMobilePhone.Text,
					DefineVariablesManagement.EditTxtEmail.Text);
			 		
			// The false argument truncates the file rather than appending, so the file holds a
			// single serialized object.
			StreamWriter		XMLFile = new StreamWriter(filename, false);
							ser.Serialize(XMLFile, company);
							XMLFile.Close();				
		}				
		/// <summary>
		/// Static slots shared across the activity's methods and handlers. Because they are static,
		/// they outlive the activity instance, and OnCreate rebinds them each time it runs.
		/// </summary>
		public class DefineVariablesManagement {
			public static string globalUOM = "";
		
			public static TextView txtCompany;
			public static TextView txtAddress1;
			public static TextView txtAddress2; 
			public static TextView txtCity; 
			public static TextView txtState;
			public static TextView txtZipCode; 
			public static TextView txtPhone; 
			public static TextView txtFax;
			public static TextView txtMobilePhone; 
			public static TextView txtEmail;
			
			public static TextView txtCheckForUpdates;
		
			public static EditText EditTxtCompany; 
			public static EditText EditTxtAddress1;
			public static EditText EditTxtAddress2; 
			public static EditText EditTxtCity;
			public static EditText EditTxtState;
			public static EditText EditTxtZipCode;
			public static EditText EditTxtPhone;
			public static EditText EditTxtFax; 
			public static EditText EditTxtMobilePhone;
			public static EditText EditTxtEmail;
			public static EditText editTxtCheckForUpdates;
			public static Spinner spinMeasureMent;
			
		}
		/// <summary>
		/// Downloads the list EFReadme.txt from url into the temp folder, then treats each
		/// non-blank line as an image file name. For each name it fetches that file and a companion
		/// whose last three characters are replaced by "xml" (for example, "Valley.png" becomes
		/// "Valley.xml") into destinationSaveFinal. The list file is deleted only when every step
		/// succeeds, and download exceptions reach the caller. Both folder arguments need a
		/// trailing separator, because names are appended directly.
		/// </summary>
		public void downloadAndRead(string url, string destinationSaveReadMe, string destinationSaveFinal)
		{
			WebClient wc = new WebClient();
			string urlReadMe = url + "EFReadme.txt";
			wc.DownloadFile(urlReadMe, destinationSaveReadMe + "EFReadme.txt");
			
			StreamReader SR = new StreamReader(destinationSaveReadMe + "EFReadme.txt");
			try
			{
				while(SR.Peek() >= 0)
				{
					string s;
					s = SR.ReadLine();
					// A blank line names no file.
					if (s.Trim() == "")
					{
						continue;
					}
					// A name shorter than three characters makes Substring throw. That exception
					// leaves the method after the reader closes, and the list file stays in place.
					string xmlName = s.Substring(0, s.Length - 3) + "xml";
					// Both names must resolve inside the destination folder, so a line such as
					// "../English/a.png" is skipped rather than written elsewhere.
					if (!IsInsideFolder(destinationSaveFinal, s) || !IsInsideFolder(destinationSaveFinal, xmlName))
					{
						continue;
					}
					wc.DownloadFile(url + s, destinationSaveFinal + s);
					s = xmlName;
					wc.DownloadFile(url + s, destinationSaveFinal + s);				
				}
			}
			finally
			{
				SR.Close();
			}
			
			if (System.IO.File.Exists(destinationSaveReadMe + "EFReadme.txt"))
			{
				System.IO.File.Delete(destinationSaveReadMe + "EFReadme.txt");
			}			
		}
		/// <summary>
		/// Resolves folder plus fileName to a full path and accepts it only if it lies strictly
		/// below the folder. The added trailing separator stops ".../MM2/x" from matching a base of
		/// ".../MM". The length check rejects a name that resolves to the folder itself, such as
		/// ".".
		/// </summary>
		private static bool IsInsideFolder(string folder, string fileName)
		{
			string baseFull = System.IO.Path.GetFullPath(folder);
			if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
			{
				baseFull += System.IO.Path.DirectorySeparatorChar;
			}
			string target = System.IO.Path.GetFullPath(folder + fileName);
			return target.StartsWith(baseFull, StringComparison.Ordinal) && target.Length > baseFull.Length;
		}
	}
}
