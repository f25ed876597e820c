/*
 * Two XML-serializable records: DataOnTheForm holds the job details typed into an order form, all
 * as strings, and emailInfo holds a main address and a copy address. Each public field is written
 * under the element name given in its attribute. Each type has an empty constructor, which
 * XmlSerializer needs in order to create it when reading, and one that fills every field.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Xml.Serialization;


public class DataOnTheForm 

{
	
    [XmlElementAttribute("Date")]
    public string Date;
    
    [XmlElementAttribute("JobNumber")]
    public string JobNo;
    
    [XmlElementAttribute("DateRequired")]
    public string DateRequired;
    
    [XmlElementAttribute("OrderedBy")]
    public string OrderedBy;
    
    [XmlElementAttribute("DeliveryInstructions")]
    public string DeliveryInstructions;
    
    [XmlElementAttribute("Mobile")]
    public string Mobile;

    public DataOnTheForm(){ }
    public DataOnTheForm(string date, string jobNo, string dateRequired, string orderedBy, string deliveryInstructions, string mobile)
    {
        Date = date;
        JobNo = jobNo;
        DateRequired = dateRequired;
        OrderedBy = orderedBy;
        DeliveryInstructions = deliveryInstructions;
        Mobile = mobile;
    }
}

public class emailInfo

{
    [XmlElementAttribute("Email")]
    public string Email;

    [XmlElementAttribute("EmailCc")]
    public string EmailCc;

    public emailInfo () {}
	
    public emailInfo(string email, string emailCc)
    {
        Email = email;
        EmailCc = emailCc;
    }
}
