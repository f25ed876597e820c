/*
 * Holds one company's contact details and unit-of-measure choice as public string fields.
 * XmlSerializer writes and reads these fields as same-named child elements of a
 * CompanyManagementInfo root.
 */
using System.Xml.Serialization;

public class CompanyManagementInfo
{
	[XmlElement("UOM")]
	public string UOM;
	[XmlElement("CompanyName")]
	public string CompanyName;
	[XmlElement("Address1")]
	public string Address1;
	[XmlElement("Address2")]
	public string Address2;
	[XmlElement("City")]
	public string City;
	[XmlElement("State")]
	public string State;
	[XmlElement("ZipCode")]
	public string ZipCode;
	[XmlElement("Phone")]
	public string Phone;
	[XmlElement("Fax")]
	public string Fax;
	[XmlElement("MobilePhone")]
	public string MobilePhone;
	[XmlElement("SendersEmail")]
	public string SendersEmail;

	/// <summary>
	/// XmlSerializer needs this public parameterless constructor to create the object before it
	/// fills the fields during deserialization.
	/// </summary>
	public CompanyManagementInfo()
	{}
	/// <summary>
	/// Copies each argument into the field in the same position, so callers must pass the values in
	/// this order.
	/// </summary>
	public CompanyManagementInfo(
		string uOM,
		string companyName,
		string address1,
		string address2,
		string city,
		string state,
		string zipCode,
		string phone,
		string fax,
		string mobilePhone,
		string sendersEmail)
	{
		UOM = uOM;
		CompanyName = companyName;
		Address1 = address1;
		Address2 = address2;
		City = city;
		State = state;
		ZipCode = zipCode;
		Phone = phone;
		Fax = fax;
		MobilePhone = mobilePhone;
		SendersEmail = sendersEmail;
	}
}
