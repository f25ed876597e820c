/*
 * Holds one job's client details, which XmlSerializer reads from and writes to XML; each field's
 * XmlElement attribute sets its element name, such as ClientName for Cname.
 */
using System.Xml;
using System.Xml.Serialization;


public class Product
{
    [XmlElement("ClientName")]
    public string Cname;
    [XmlElement("Address1")]
    public string Address1;
    [XmlElement("Address2")]
    public string Address2;
    [XmlElement("City")]
    public string City;
    [XmlElement("SiteAddress")]
    public string SiteAddress;
    [XmlElement("Project")]
    public string ProjectName;



    /// <summary>
    /// XmlSerializer needs this parameterless constructor to create the object before filling its
    /// fields.
    /// </summary>
    public Product()
    {

    }
    public Product(string Cname, string Address1, string Address2, string City, string SiteAddress, string ProjectName)
    {
        this.Cname = Cname;
        this.Address1 = Address1;
        this.Address2 = Address2;
        this.City = City;
        this.SiteAddress = SiteAddress;
        this.ProjectName = ProjectName;
    }
}
