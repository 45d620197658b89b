/*
 * Holds one contact's fields as plain properties. A list of them comes from EDBReader.GetContacts,
 * and VCard3.GetVCard and VCardExport.GetvCard each read one to build vCard text.
 */
using System;

namespace WLM2Entourage
{
    /// <summary>
    /// VCardExport writes Male as X-WAB-GENDER 2 and Female as 1, and writes nothing for
    /// Unspecified, which is also the default of a new Contact.
    /// </summary>
    public enum Gender
    {
        Unspecified = 0,
        Male = 1,
        Female = 2
    }

    public class Contact
    {
        /// <summary>
        /// Only EmailAddresses is created here; ChildrensNames, Props and Certifs stay null. Both
        /// vCard writers loop over EmailAddresses, so it must not be set to null.
        /// </summary>
        public Contact()
        {
            EmailAddresses = new System.Collections.Specialized.StringCollection();
            
        }
        /// <summary>
        /// Left unset, this is DateTime.MinValue (year 1). VCard3 skips any year up to 1800 and
        /// VCardExport skips only MinValue, so neither writes a birthday line for it;
        /// WeddingAnniversary is handled the same way.
        /// </summary>
        public DateTime Birthday { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressStateOrProvince { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessFax { get; set; }
        public string BusinessHomePage { get; set; }
        public string BusinessPhone { get; set; }
        public System.Collections.ArrayList Certifs { get; set; }
        public System.Collections.Specialized.StringCollection ChildrensNames { get; set; }
        public string CompanyName { get; set; }
        public string Department { get; set; }
        public string DisplayName { get; set; }
        public System.Collections.Specialized.StringCollection EmailAddresses { get; set; }
        public string FirstName { get; set; }
        public Gender Gender { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressCountry { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressStateOrProvince { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeFax { get; set; }
        public string HomePhone { get; set; }
        public string Initials { get; set; }
        public string IPPhone { get; set; }
        public string JobTitle { get; set; }
        public string MiddleName { get; set; }
        public string Mobile { get; set; }
        public string NickName { get; set; }
        public string Notes { get; set; }
        public string OfficeLocation { get; set; }
        public string Pager { get; set; }
        public string PersonalHomePage { get; set; }
        public string PrefEmailAddress { get; set; }
        public System.Collections.Specialized.StringCollection Props { get; set; }
        public string SpouseName { get; set; }
        public string Surname { get; set; }
        public string Title { get; set; }
        public DateTime WeddingAnniversary { get; set; }
    }
        
}
