/*
 * Shows a grid of flashing images and opens the FlashingImages screen when one is tapped. OnCreate
 * reads the company settings XML to find the unit-of-measure folder and counts the PNG files in it
 * into a static count. ImageAdapter reads the same settings again to list those file names, and
 * uses the static count as its item count. OnCreate must therefore set the count before the
 * adapter is attached. In trial mode the count is capped at 3. The file name for a position is
 * kept in static fields the first time GetItemId is asked about it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Xml.Serialization;

namespace RoofFlash
{
     [Activity (Label = "Select a Flashing")]			
	public class DrawFlashing: Activity
    {
		/// <summary>
		/// Static fields live as long as the process, so their values carry over between instances
		/// of this screen. Once GoneThroughSelectingImage is true, SelectedFileName no longer
		/// changes, because nothing here sets the flag back to false.
		/// </summary>
		public class Variables
		{
			public static int FilesInDirectory = 0;
			public static string SelectedFileName = "";
			public static bool GoneThroughSelectingImage = false;
		}
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			// Starting from a default object keeps cmpinfo non-null if the read fails; UOM is then
			// whatever the default constructor leaves.
			CompanyManagementInfo cmpinfo = new CompanyManagementInfo();

			StreamReader reader = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(CompanyManagementInfo));
				reader = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
				cmpinfo = (CompanyManagementInfo)serializer.Deserialize(reader);

				reader.Close();
			}

			catch
			{
				// Any exception from opening or parsing ends up here. The reader is closed if it
				// was opened and the settings file is deleted, so later reads find no file at all.
				if (reader != null)
					reader.Close();
				if (File.Exists(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml"))
				{
					File.Delete(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
				}
			}
            SetContentView (Resource.Layout.DrawFlashing);
			

			TextView startup = FindViewById<TextView>(Resource.Id.textVersionTitle);
			// Only the values 1 and 0 change the title; any other value leaves the layout's own
			// text.
			if (Activity1.iTrial == 1) {
				startup.Text = "JallaRen Trial - 3 Flashings Maximum";
			}
			if (Activity1.iTrial == 0)
			{
				startup.Text = "For more flashings email via www.roofsheet-orders.example";
			}
			
			#region DisplayFlashingImages
			Variables.FilesInDirectory = 0;
			string pathHead = Android.OS.Environment.ExternalStorageDirectory.Path;
			pathHead = pathHead + "/documents/ExactFlashing/Images/" + cmpinfo.UOM + "/";
			DirectoryInfo dir = new DirectoryInfo(pathHead);
			if(dir.Exists){
			// The "*.png*" pattern also matches names with text after .png. The adapter uses the
			// same pattern, so the count and the name list are built the same way.
			foreach (FileInfo file in dir.GetFiles("*.png*", SearchOption.TopDirectoryOnly))
			{

				Variables.FilesInDirectory++;
			}
				// Trial example: 7 images in the folder give a count of 3, so the grid shows only
				// the first three names in the adapter's list.
				if(Activity1.iTrial == 1 && Variables.FilesInDirectory > 3){
					Variables.FilesInDirectory = 3;
				}
			}
			else{
				// When the folder is missing, the count stays 0 and the grid gets no items. The
				// dialog only informs the user, and OnCreate carries on.
				string errorMessage = string.Format("** Error 1065** Read of Directory failed" + System.Environment.NewLine + @"{0}", 
					pathHead);
				
				new AlertDialog.Builder(this)
.SetTitle("Error")
.SetMessage(errorMessage)
.SetPositiveButton("OK", (Sender, args) =>
{
	return;

})
.Show();

			}
			#endregion

			GridView gridview = FindViewById<GridView>(Resource.Id.gridview);
			gridview.Adapter = new ImageAdapter(this);
				
			// The intent carries no extra data. The only record of the choice here is
			// Variables.SelectedFileName, which GetItemId sets.
			gridview.ItemClick += delegate(object sender,Android.Widget.AdapterView.ItemClickEventArgs args) {
				Toast.MakeText(this, args.Position.ToString(), ToastLength.Short).Show();

				StartActivity (typeof(FlashingImages));

			};
			
			
			
        }
		
		#region Class ImageAdapter
		/// <summary>
		/// Supplies one ImageView per image file. The name list is built once in the constructor,
		/// and each grid position indexes into it.
		/// </summary>
		public class ImageAdapter : BaseAdapter {
			Context context;
			List<string> ImageFilesInDir = new List<string>();
			
			
            public ImageAdapter (Context c) {
			CompanyManagementInfo cmpinfo = new CompanyManagementInfo();

			StreamReader reader = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(CompanyManagementInfo));
				reader = new StreamReader(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
				cmpinfo = (CompanyManagementInfo)serializer.Deserialize(reader);

				reader.Close();
			}

			catch
			{
				if (reader != null)
					reader.Close();
				if (File.Exists(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml"))
				{
					File.Delete(Android.OS.Environment.ExternalStorageDirectory.Path + "/documents/ExactFlashing/Company Info/CompanyInfo.xml");
				}
			}
                context = c;
				// The field initializer for imageFolderPath runs before this constructor body, so
				// this appends the images folder to the storage root.
				imageFolderPath = imageFolderPath + "/documents/ExactFlashing/Images/" + cmpinfo.UOM + "/";
				DirectoryInfo dir = new DirectoryInfo(imageFolderPath);
				if(dir.Exists){
				ImageFilesInDir.Clear();
				foreach (FileInfo file in dir.GetFiles("*.png*", SearchOption.TopDirectoryOnly))
				{
					
					ImageFilesInDir.Add(file.Name);
					
				}
				}
			}
			
			public override int Count {
				get { return Variables.FilesInDirectory; }
			}

			
			
			public override Java.Lang.Object GetItem (int position)
			{
				return null;
			}
			
			public override long GetItemId (int position)
			{
				// Only the first call records a name, and then only while the flag is still false.
				// The returned id is always 0.
				if(Variables.GoneThroughSelectingImage == false){
				Variables.SelectedFileName = ImageFilesInDir[position];
				Variables.GoneThroughSelectingImage = true;
				}
				return 0;
			}
			
			string imageFolderPath = Android.OS.Environment.ExternalStorageDirectory.Path;
			public override View GetView (int position, View convertView, ViewGroup parent)
			{
			
				
				ImageView imageView;
                if (convertView == null)
                { // if it's not recycled, initialize some attributes
					
					
					
                    imageView = new ImageView(context);
					DisplayMetrics dp = context.Resources.DisplayMetrics;
					float widthDp = 220;
					float heightDp = 150;
					// Converts dp to pixels and rounds to the nearest whole pixel. At density 2.0,
					// 220 becomes 440.5 and is cut to 440, and 150 becomes 300.5 and is cut to
					// 300.
					int width = (int) (widthDp * dp.Density + 0.5f);
					int height = (int) (heightDp * dp.Density + 0.5f);
						
					imageView.LayoutParameters = new AbsListView.LayoutParams (width, height);
                    imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
                    imageView.SetPadding(10, 10, 10, 10);
                }
                else
                {
                    imageView = (ImageView)convertView;
                }
				
				string filePath =  Path.Combine(imageFolderPath, ImageFilesInDir[position]);
				
				Java.IO.File file = new Java.IO.File(filePath);
				// The file is decoded from storage again on every call. DecodeFile returns null
				// when the file can't be decoded.
				Android.Graphics.Bitmap bitmap = Android.Graphics.BitmapFactory.DecodeFile(file.AbsolutePath);
				imageView.SetImageBitmap(bitmap);
			
                return imageView;
				
            }
			

			
					}
		
		#endregion
        
    }
}
