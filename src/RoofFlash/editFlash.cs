/*
 * Lets the user pick a job folder and then either delete the whole job, or list its XML flashing
 * files and edit or delete one of them. OnCreate fills the job spinner from the subfolders of Jobs
 * and wires four buttons. Edit switches into file mode by filling the second spinner and swapping
 * which buttons are shown. The static GlobalVariables hold the spinners, the selected index and
 * the mode flags, so handlers share them and they survive a return to this screen. Once edit mode
 * is on, choosing another job reloads the file list through spinner_ItemSelected.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace RoofFlash
{
    [Activity(Label = "Edit/Delete a Flashing")]
	public class editFlash : Activity	{

		
		/// <summary>
		/// Static references to views of whichever instance last ran ExecuteValues. That call must
		/// come after SetContentView, so the references point at the current layout.
		/// </summary>
		public class GlobalVariables{

			public static Spinner spinJobNumbers;
			public static Spinner spinJobNumbersEditing;
			
			/// <summary>
			/// Written on every job selection and passed to SetSelection in OnCreate, so reopening
			/// the screen selects the same index again.
			/// </summary>
			public static int PositionOfJobIDSpinner = 0;
			public static bool EditBeenClicked = false;
			public static string FileNameToEdit;
			public static TextView textTitleVersion;
			/// <summary>
			/// Set when a job with no files is chosen in edit mode. The next Edit click then clears
			/// items2 before listing again.
			/// </summary>
			public static bool itemsValue = false;

		}

		public void ExecuteValues()
		{
			GlobalVariables.spinJobNumbersEditing = FindViewById<Spinner>(Resource.Id.spinnerNumberEdit);
			GlobalVariables.spinJobNumbers = FindViewById<Spinner>(Resource.Id.spinnerNumber);
			GlobalVariables.textTitleVersion = FindViewById<TextView>(Resource.Id.textVersionTitle);
		}

		/// <summary>
		/// Runs on each job selection. It always saves the index, and only when edit mode is on
		/// does it reload that job's file list into the file spinner.
		/// </summary>
		void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)

		{
			GlobalVariables.PositionOfJobIDSpinner = GlobalVariables.spinJobNumbers.SelectedItemPosition;
			
			

			if (GlobalVariables.EditBeenClicked)
			{

				List<string> items = new List<string>();
				ArrayAdapter<string> adapterJobNo = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, items);

				string pathHead = Android.OS.Environment.ExternalStorageDirectory.Path;
				// Path.Combine with a single argument returns that string unchanged, so both paths
				// here are built by plain concatenation.
				string JobNumberInDirectory = System.IO.Path.Combine(pathHead + "/documents/ExactFlashing/Jobs/" + GlobalVariables.spinJobNumbers.SelectedItem.ToString());

				string pathHead2 = Android.OS.Environment.ExternalStorageDirectory.Path;
				string DefaultDirectory = System.IO.Path.Combine(pathHead2 + "/documents/ExactFlashing");


				// All three conditions must hold: the folder exists, the rebuilt path matches, and
				// the name is not empty. Otherwise the file spinner keeps its previous list.
				if (System.IO.Directory.Exists(JobNumberInDirectory) && (DefaultDirectory + "/Jobs/" + GlobalVariables.spinJobNumbers.SelectedItem.ToString()) == JobNumberInDirectory && !(GlobalVariables.spinJobNumbers.SelectedItem.ToString() == ""))
				{
					DirectoryInfo JobNumberDir = new DirectoryInfo(JobNumberInDirectory);

					// Only files directly inside the job folder are listed; subfolders are not
					// searched.
					foreach (FileInfo file in JobNumberDir.GetFiles("*.xml*", SearchOption.TopDirectoryOnly))
					{

						items.Add(file.Name);

					}

					// A job with no files drops back to job mode. Edit and Delete are shown, the
					// file buttons and file spinner are hidden, and itemsValue is set.
					if (items.Count <= 0)

					{
						Button editJob = FindViewById<Button>(Resource.Id.btnEdit);
						Button DeleteJob = FindViewById<Button>(Resource.Id.btnDelete);
						Button editJobFile = FindViewById<Button>(Resource.Id.btnEditFile);
						Button deleteJobFile = FindViewById<Button>(Resource.Id.btnDeleteFile);
						editJob.Visibility = ViewStates.Visible;
						DeleteJob.Visibility = ViewStates.Visible;
						editJobFile.Visibility = ViewStates.Gone;
						deleteJobFile.Visibility = ViewStates.Gone;
						GlobalVariables.itemsValue = true;
						GlobalVariables.spinJobNumbersEditing.Visibility = ViewStates.Gone;
						new AlertDialog.Builder(this)
.SetTitle("Error")
.SetMessage("There are no Flashings For This Job")
.SetPositiveButton("OK", (Sender, args) =>
{
	return;

})
.Show();
						return;
					}
					// This builds a new adapter over the list, so the delete-file handler removes
					// names from the spinner's own adapter. The spinner shows only in file mode.
					if (items.Count >= 1)
					{
						GlobalVariables.spinJobNumbersEditing.Visibility = FindViewById<Button>(Resource.Id.btnEditFile).Visibility;

						adapterJobNo = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, items);

						adapterJobNo.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
						GlobalVariables.spinJobNumbersEditing.Adapter = adapterJobNo;

					}
				}

			}
		}


		/// <summary>
		/// Builds the job list, restores the last index, and wires the handlers. The handlers
		/// capture adapter, items2 and the button locals, so each instance works on its own lists.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.EditFlash);
			// Must follow SetContentView, because FindViewById searches the layout that was just
			// set.
			ExecuteValues();
			if (Activity1.iTrial == 1)
			{
				GlobalVariables.textTitleVersion.Text = "JallaRen Trial";
			}

			List<string> items = new List<string>();

			// Each subfolder of Jobs counts as one job, and its name is the job number; files
			// lying directly in Jobs are ignored.
			DirectoryInfo dir = new DirectoryInfo(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Jobs/");
			foreach (DirectoryInfo file in dir.GetDirectories("*.*", SearchOption.TopDirectoryOnly))
			{
				items.Add(file.Name);

			}

			ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, items);
			adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			GlobalVariables.spinJobNumbers.Adapter = adapter;

			Button DeleteJob = FindViewById<Button>(Resource.Id.btnDelete);
			Button editJobFile = FindViewById<Button>(Resource.Id.btnEditFile);
			Button deleteJobFile = FindViewById<Button>(Resource.Id.btnDeleteFile);
			// The screen starts in job mode: only Edit and Delete are visible, and the file
			// spinner and its label are hidden.
			editJobFile.Visibility = ViewStates.Gone;
			deleteJobFile.Visibility = ViewStates.Gone;
			TextView TextSpin = FindViewById<TextView>(Resource.Id.Jobedit);
			TextSpin.Visibility = ViewStates.Gone;
			GlobalVariables.spinJobNumbersEditing.Visibility = ViewStates.Gone;
			GlobalVariables.spinJobNumbers.SetSelection(GlobalVariables.PositionOfJobIDSpinner);
			GlobalVariables.spinJobNumbers.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected);



			// Reused across Edit clicks. Edit becomes visible again only through the empty-job
			// path in spinner_ItemSelected, which sets itemsValue, so the list is cleared before
			// it is refilled.
			List<string> items2 = new List<string>();
			ArrayAdapter<string> adapterJobNo = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, items2);
			Button editJob = FindViewById<Button>(Resource.Id.btnEdit);
			editJob.Click += delegate
			{

				GlobalVariables.spinJobNumbersEditing.Visibility = ViewStates.Visible;
				// Count here is the number of jobs in the spinner's adapter.
				if (GlobalVariables.spinJobNumbers.Count <= 0)
				{
					new AlertDialog.Builder(this)
.SetTitle("Error")
.SetMessage("There is No Job To Edit")
.SetPositiveButton("OK", (Sender, args) =>
{
	return;

})
.Show();
					return;
				}
				if (GlobalVariables.itemsValue)
				{
					items2.Clear();
					GlobalVariables.itemsValue = false;
				}
				// Set before the folder checks, so spinner_ItemSelected reloads the files on a
				// later job change even if this click ends in an error.
				GlobalVariables.EditBeenClicked = true;
				string pathHead6 = Android.OS.Environment.ExternalStorageDirectory.Path;
				string JobNumberInDirectory = System.IO.Path.Combine(pathHead6 + "/documents/ExactFlashing/Jobs/" + GlobalVariables.spinJobNumbers.SelectedItem.ToString());


				string pathHead5 = Android.OS.Environment.ExternalStorageDirectory.Path;
				string DefaultDirectory = System.IO.Path.Combine(pathHead5 + "/documents/ExactFlashing");



				if (System.IO.Directory.Exists(JobNumberInDirectory) &&
					(DefaultDirectory + "/Jobs/" + GlobalVariables.spinJobNumbers.SelectedItem.ToString()) == JobNumberInDirectory &&
					!(GlobalVariables.spinJobNumbers.SelectedItem.ToString() == ""))
				{

					DirectoryInfo JobNumberDir = new DirectoryInfo(JobNumberInDirectory);

					foreach (FileInfo file in JobNumberDir.GetFiles("*.xml*", SearchOption.TopDirectoryOnly))
					{

						items2.Add(file.Name);

					}
					if (items2.Count <= 0)

					{
						new AlertDialog.Builder(this)
.SetTitle("Error")
.SetMessage("There are no Flashings For This Job")
.SetPositiveButton("OK", (Sender, args) =>
{
	return;

})
.Show();
						return;
					}
					if (items2.Count >= 1)
					{
						// Switches to file mode: the file list and its label appear, and the Edit
						// and Delete buttons give way to the file buttons.
						TextSpin.Visibility = ViewStates.Visible;

						adapterJobNo = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, items2);

						adapterJobNo.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
						GlobalVariables.spinJobNumbersEditing.Adapter = adapterJobNo;
						DeleteJob.Visibility = ViewStates.Gone;
						editJob.Visibility = ViewStates.Gone;
						editJobFile.Visibility = ViewStates.Visible;
						deleteJobFile.Visibility = ViewStates.Visible;
						DeleteJob.Visibility = ViewStates.Gone;
						return;

					}

				}

				else
				{

					new AlertDialog.Builder(this)
.SetTitle("Error")
.SetMessage(" The Job Number You Entered is Not Valid")
.SetPositiveButton("OK", (Sender, args) =>
{
	return;

})
.Show();
				}
				return;
			};


			// Deletes the selected job folder and everything in it, but only after the user
			// confirms.
			DeleteJob.Click += delegate
			{



				if (GlobalVariables.spinJobNumbers.Count <= 0)
				{
					new AlertDialog.Builder(this)
.SetTitle("Error")
.SetMessage("There is No Job To Delete")
.SetPositiveButton("OK", (Sender, args) =>
{
	return;

})
.Show();
					return;
				}


				TextView startup = FindViewById<TextView>(Resource.Id.textVersionTitle);
				startup.TextSize = 28;

				string pathHead = Android.OS.Environment.ExternalStorageDirectory.Path;
				// These paths are built at click time, while the Yes handler reads the spinner's
				// selection again when it runs.
				string JobNumberInDirectory = System.IO.Path.Combine(pathHead + "/documents/ExactFlashing/Jobs/" + GlobalVariables.spinJobNumbers.SelectedItem.ToString());

				string pathHead2 = Android.OS.Environment.ExternalStorageDirectory.Path;
				string DefaultDirectory = System.IO.Path.Combine(pathHead2 + "/documents/ExactFlashing");

				new AlertDialog.Builder(this)
.SetTitle("Warning")
.SetMessage("Are You Sure You Would Like To Erase This Job")
.SetPositiveButton("Yes", (Sender, args) =>
{
	if (System.IO.Directory.Exists(JobNumberInDirectory) &&
		(DefaultDirectory + "/Jobs/" + GlobalVariables.spinJobNumbers.SelectedItem.ToString()) == JobNumberInDirectory &&
		!(GlobalVariables.spinJobNumbers.SelectedItem.ToString() == ""))
	{

		DirectoryInfo JobNumberDir = new DirectoryInfo(JobNumberInDirectory);

		// Files at every depth go first, then the top-level subfolders, then the job folder
		// itself. This order matters because Delete without recursion fails on a folder that still
		// has contents.
		foreach (FileInfo file in JobNumberDir.GetFiles("*.*", SearchOption.AllDirectories))
		{
			file.Delete();

		}

		foreach (DirectoryInfo subDirectory in JobNumberDir.GetDirectories("*.*", SearchOption.TopDirectoryOnly))
		{
			subDirectory.Delete();
		}
		System.IO.Directory.Delete(JobNumberInDirectory);
		// Removes the name from the same adapter the spinner shows, so the list updates without
		// reading the folder again.
		adapter.Remove(GlobalVariables.spinJobNumbers.SelectedItem.ToString());
		adapter.NotifyDataSetChanged();

	}
	return;

})
.SetNegativeButton("No", (Sender, args) =>
{}
)
.Show();
				return;
			};


			editJobFile.Click += delegate
			{


				if (GlobalVariables.spinJobNumbersEditing.Count <= 0)
				{
					new AlertDialog.Builder(this)
.SetTitle("Error")
.SetMessage("There is No Job File To Edit")
.SetPositiveButton("OK", (Sender, args) =>
{
	return;

})
.Show();
					return;
				}

				GlobalVariables.FileNameToEdit = GlobalVariables.spinJobNumbersEditing.SelectedItem.ToString();

				// The job name is handed to FlashingImages through this static call before that
				// screen is started.
				FlashingImages.JobNumberOnEdit(GlobalVariables.spinJobNumbers.SelectedItem.ToString());
				StartActivity(typeof(FlashingImages));
				return;
			};


			deleteJobFile.Click += delegate
			{


				if (GlobalVariables.spinJobNumbersEditing.Count <= 0)
				{
					new AlertDialog.Builder(this)
.SetTitle("Error")
.SetMessage("There is No Job File To Delete")
.SetPositiveButton("OK", (Sender, args) =>
{
	return;

})
.Show();
					return;
				}

				string pathHead = Android.OS.Environment.ExternalStorageDirectory.Path;
				string JobNumberInDirectory = System.IO.Path.Combine(pathHead + "/documents/ExactFlashing/Jobs/" + GlobalVariables.spinJobNumbers.SelectedItem.ToString());

				string pathHead2 = Android.OS.Environment.ExternalStorageDirectory.Path;
				string DefaultDirectory = System.IO.Path.Combine(pathHead2 + "/documents/ExactFlashing");


				new AlertDialog.Builder(this)
.SetTitle("Warning")
.SetMessage("Are You Sure You Would Like To Erase This Flashing")
.SetPositiveButton("Yes", (Sender, args) =>
{
	if (System.IO.Directory.Exists(JobNumberInDirectory) &&
		(DefaultDirectory + "/Jobs/" + GlobalVariables.spinJobNumbers.SelectedItem.ToString()) == JobNumberInDirectory &&
		!(GlobalVariables.spinJobNumbers.SelectedItem.ToString() == ""))
	{

		// Deletes the XML file and the file of the same base name with a dxf extension. For
		// example, "a.xml" loses its last 3 characters to give "a.", and "dxf" is then added to
		// give "a.dxf". File.Delete does nothing when the file is missing.
		System.IO.File.Delete(JobNumberInDirectory + "/" + GlobalVariables.spinJobNumbersEditing.SelectedItem.ToString());

		string dxfFileName = GlobalVariables.spinJobNumbersEditing.SelectedItem.ToString();
		dxfFileName = dxfFileName.Substring(0, GlobalVariables.spinJobNumbersEditing.SelectedItem.ToString().Length - 3);
		dxfFileName = dxfFileName + "dxf";
		System.IO.File.Delete(JobNumberInDirectory + "/" + dxfFileName);


	}
	// This update sits outside the folder check, so the name leaves the list whether or not a file
	// was deleted. The cast depends on the adapter having been set by Edit or by
	// spinner_ItemSelected.
	ArrayAdapter<string> shownFiles = (ArrayAdapter<string>)GlobalVariables.spinJobNumbersEditing.Adapter;
	shownFiles.Remove(GlobalVariables.spinJobNumbersEditing.SelectedItem.ToString());
	shownFiles.NotifyDataSetChanged();

	return;

})
.SetNegativeButton("No", (Sender, args) =>
{}
)
.Show();
				return;
			};
		}



		protected override void OnStop()
		{
			base.OnStop();


			// Cleared only when the screen closes: one that is only stopped comes back in the
			// mode it was left in, and in file mode it must still reload the list for a new job.
			if (IsFinishing)
				GlobalVariables.EditBeenClicked = false;
			// Reset on every stop, whether or not the screen is finishing, unlike EditBeenClicked.
			GlobalVariables.FileNameToEdit = "";


		}

	}
    
}
