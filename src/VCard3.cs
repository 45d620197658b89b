/*
 * Builds the text of one vCard 3.0 card from a Contact, with lowercase property names and CRLF
 * line ends. GetVCard appends lines in a fixed order and runs most text fields through Escape. It
 * takes a fresh identifier from GetUID, which draws from the one static Random shared by every
 * call. Empty or null fields are left out, except the name lines, which are always written.
 */
using System;

namespace WLM2Entourage
{
    public class VCard3
    {
        public static Random rand = new Random();

        public static string GetVCard(Contact c)
        {
            string vcard = "";
            vcard += "begin:vcard\r\n";
            vcard += "version:3.0\r\n";
            vcard += "prodid:Microsoft-Entourage/12.0.0.071130\r\n";
            vcard += "UID:" + GetUID() + "\r\n";
            // With both names null, fn comes out as a single space, since Escape turns null into
            // an empty string.
            vcard += "fn;charset=utf-8:" + Escape(c.FirstName) + " " + Escape(c.Surname) + "\r\n";
            // The title goes in the prefix slot of n, after surname, given name and an empty
            // additional-names slot.
            vcard += "n;charset=utf-8:" + Escape(c.Surname) + ";" + Escape(c.FirstName) + ";;" + Escape(c.Title) + ";\r\n";

            if (!string.IsNullOrEmpty(c.NickName))
                vcard += "nickname;charset=utf-8:" + Escape(c.NickName) + "\r\n";

            if (!string.IsNullOrEmpty(c.JobTitle))
                vcard += "title;charset=utf-8:" + Escape(c.JobTitle) + "\r\n";

            if (!string.IsNullOrEmpty(c.CompanyName))
                vcard += "org;charset=utf-8:" + Escape(c.CompanyName) + ";" + Escape(c.Department) + "\r\n";

            if (!string.IsNullOrEmpty(c.Notes))
                vcard += "note;charset=utf-8:" + Escape(c.Notes) + "\r\n";

            // Web pages, phone numbers and e-mail addresses go in as given, without Escape.
            if (!string.IsNullOrEmpty(c.PersonalHomePage))
                vcard += "url;charset=utf-8;type=home:" + c.PersonalHomePage + "\r\n";
            if (!string.IsNullOrEmpty(c.BusinessHomePage))
                vcard += "url;charset=utf-8;type=work:" + c.BusinessHomePage + "\r\n";

            // A year above 1800 counts as set; an unset DateTime has year 1 and is skipped.
            if (c.Birthday.Year > 1800)
                vcard += "bday:" + c.Birthday.ToString("yyyy-MM-dd") + "\r\n";

            // The country alone doesn't start an address block, though it is written whenever
            // another part is present.
            if (!string.IsNullOrEmpty(c.BusinessAddressStreet) || !string.IsNullOrEmpty(c.BusinessAddressCity)
                || !string.IsNullOrEmpty(c.BusinessAddressStateOrProvince) || !string.IsNullOrEmpty(c.BusinessAddressPostalCode))
            {
                vcard += "adr;charset=utf-8;type=work;type=pref:;;" + Escape(c.BusinessAddressStreet) + ";" + Escape(c.BusinessAddressCity) + ";" + Escape(c.BusinessAddressStateOrProvince) + ";" + Escape(c.BusinessAddressPostalCode) + ";" + Escape(c.BusinessAddressCountry) + "\r\n";
                // Example: street 5 Elm Rd, city Leeds, no state, postal code LS1 and country UK
                // give the label 5 Elm Rd\nLeeds\,  LS1\nUK, with two spaces where the empty state
                // sits.
                vcard += "label;charset=utf-8;type=work;type=pref:" + Escape(c.BusinessAddressStreet) + "\\n" + Escape(c.BusinessAddressCity) + "\\, " + Escape(c.BusinessAddressStateOrProvince) + " " + Escape(c.BusinessAddressPostalCode) + "\\n" + Escape(c.BusinessAddressCountry) + "\r\n";
            }

            if (!string.IsNullOrEmpty(c.HomeAddressStreet) || !string.IsNullOrEmpty(c.HomeAddressCity)
                || !string.IsNullOrEmpty(c.HomeAddressStateOrProvince) || !string.IsNullOrEmpty(c.HomeAddressPostalCode))
            {
                vcard += "adr;charset=utf-8;type=home:;;" + Escape(c.HomeAddressStreet) + ";" + Escape(c.HomeAddressCity) + ";" + Escape(c.HomeAddressStateOrProvince) + ";" + Escape(c.HomeAddressPostalCode) + ";" + Escape(c.HomeAddressCountry) + "\r\n";
                vcard += "label;charset=utf-8;type=home:" + Escape(c.HomeAddressStreet) + "\\n" + Escape(c.HomeAddressCity) + "\\, " + Escape(c.HomeAddressStateOrProvince) + " " + Escape(c.HomeAddressPostalCode) + "\\n" + Escape(c.HomeAddressCountry) + "\r\n";
            }
            if (!string.IsNullOrEmpty(c.HomePhone))
                vcard += "tel;charset=utf-8;type=home:" + c.HomePhone + "\r\n";
            if (!string.IsNullOrEmpty(c.Pager))
                vcard += "tel;charset=utf-8;type=pager:" + c.Pager + "\r\n";
            if (!string.IsNullOrEmpty(c.Mobile))
                vcard += "tel;charset=utf-8;type=cell:" + c.Mobile + "\r\n";

            // Every address in the list is marked work; PrefEmailAddress is written once more with
            // pref, even if the list holds it too.
            foreach (string mail in c.EmailAddresses)
            {
                vcard += "email;charset=utf-8;type=internet;type=work:" + mail + "\r\n";
            }
            if (!string.IsNullOrEmpty(c.PrefEmailAddress))
                vcard += "email;charset=utf-8;type=internet;type=pref;type=work:" + c.PrefEmailAddress + "\r\n";

            if (c.WeddingAnniversary.Year > 1800)
                vcard += "X-ms-anniversary:" + c.WeddingAnniversary.ToString("yyyy-MM-dd") + "\r\n";
            if (!string.IsNullOrEmpty(c.SpouseName))
                vcard += "X-ms-spouse;charset=utf-8:" + Escape(c.SpouseName) + "\r\n";

            vcard += "end:vcard\r\n";
            return vcard;
        }

        /// <summary>
        /// Escapes a text value as vCard 3.0 asks: a backslash, comma or semicolon takes a backslash
        /// before it, and a line break becomes "\n". Null gives an empty string.
        /// </summary>
        private static string Escape(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            // Backslashes are doubled first, so the backslashes added for commas, semicolons and
            // line breaks aren't doubled again. CRLF is replaced before a lone LF, so a CRLF pair
            // yields one \n, not two.
            return value.Replace("\\", "\\\\").Replace(",", "\\,").Replace(";", "\\;").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }

        /// <summary>
        /// Gives dash-separated groups of uppercase hex, after throwing the first draw away. The
        /// Int16 casts keep the low 16 bits, so those groups have one to four digits. The last
        /// group joins a full draw and a 16-bit draw with no separator.
        /// </summary>
        public static string GetUID()
        {
            rand.Next();
            return rand.Next().ToString("X") + "-" + ((Int16)rand.Next()).ToString("X") + "-" +
                   ((Int16)rand.Next()).ToString("X") + "-" + ((Int16)rand.Next()).ToString("X") + "-" +
                   rand.Next().ToString("X") + ((Int16)rand.Next()).ToString("X");
        }

    }
}
