/*
 * XML-serializable pair of a file name and an edit note, with an empty constructor for
 * XmlSerializer and one that sets both fields.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Xml.Serialization;


public class EditFileInfo
{
    [XmlElementAttribute("FileName")]
    public string FileName;

    [XmlElementAttribute("EditInfo")]
    public string EditInfo;

    public EditFileInfo() { }
    public EditFileInfo(string fileName, string editInfo)
    {
        FileName = fileName;
        EditInfo = editInfo;
    }
}
