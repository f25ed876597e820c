/*
 * Holds one flashing piece for a job as public string fields, which XmlSerializer maps to
 * same-named elements. It covers material details, roof type, image name, comment, the fields A,
 * B, C, X, Y and Z, length, count and reference. All values are kept as text, so no number is
 * parsed or checked here.
 */
using System.Xml.Serialization;

public class RoofFlashInfo
{
	[XmlElement("JobNumber")]
	public string JobNumber;
	[XmlElement("Color")]
	public string Color;
	[XmlElement("Coating")]
	public string Coating;
	[XmlElement("Thickness")]
	public string Thickness;
	[XmlElement("RoofType")]
	public string RoofType;
	[XmlElement("ImageName")]
	public string ImageName;
    
    [XmlElement("FlashingType")]
	public string FlashingType;
	[XmlElement("FlashingComment")]
	public string FlashingComment;
	
	[XmlElement("A")]
	public string A;
	[XmlElement("B")]
	public string B;
	[XmlElement("C")]
	public string C;
	[XmlElement("X")]
	public string X;
	[XmlElement("Y")]
	public string Y;
	[XmlElement("Z")]
	public string Z;
	[XmlElement("Length")]
	public string Length;
	[XmlElement("NumberOf")]
	public string NumberOf;
	[XmlElement("Reference")]
	public string Reference;

	
	/// <summary>
	/// XmlSerializer requires this parameterless constructor to create instances when reading.
	/// </summary>
	public RoofFlashInfo()
	{}

	/// <summary>
	/// Each parameter shares its field's name, so each assignment needs "this." to reach the field.
	/// Only flashingComment differs in case, and arguments must follow this order.
	/// </summary>
	public RoofFlashInfo(string JobNumber,
		string Color,
		string Coating,
		string Thickness,
		string RoofType,
        string ImageName,
        string FlashingType,
        string flashingComment,
	
		string A,
		string B,
		string C,
		string X,
		string Y,
		string Z,
		string Length,
		string NumberOf,
		string Reference
		)
	{
		this.JobNumber = JobNumber;
		this.Color = Color;
		this.Coating = Coating;
		this.Thickness = Thickness;
        this.RoofType = RoofType;
        this.ImageName = ImageName;
        this.FlashingType = FlashingType;
		this.FlashingComment = flashingComment;
		this.A = A;
		this.B = B;
		this.C = C;
		this.X = X;
		this.Y = Y;
		this.Z = Z;
		this.Length = Length;
		this.NumberOf = NumberOf;
		this.Reference = Reference;
		
	}
}
