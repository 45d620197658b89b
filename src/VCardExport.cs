/*
 * Reads contacts through EDBReader and writes each one as its own vCard 2.1 file in outputDir.
 * WABToVardExportStart takes an unused object argument so it can serve as a thread or pool start
 * routine. It creates the folder and calls ExportWAB2VCard, which passes the contact list to
 * ExportContacts. ExportContacts builds each card with GetvCard, names the file with RandomString
 * and reports progress through reportProgress, invoked on owner's thread. Exceptions are logged
 * through AppHelpers.LogError and not rethrown, so a failed export just stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace WLM2Entourage
{
    public class VCardExport
    {

        /// <summary>
        /// Called through owner.Invoke, so it runs on the thread that owns the form, and the export
        /// waits for it to return.
        /// </summary>
        public ProgressDelegate reportProgress;
        public Form owner;
        /// <summary>
        /// When true, ExportContacts stops after five contacts.
        /// </summary>
        public bool isDemo { get; set; }

        /// <summary>
        /// File names are appended to this with no separator added, so it should end with one.
        /// </summary>
        public string outputDir { get; set; }

        #region WAB2VCard

        public Char[] set = {'B', '8', 'H', 'A', 'X', '6', 'C', 'G', '1',
                             '7', 'D', 'I', 'U', 'K', '2', 'L', 'M', 'J',
                             'N', 'O', '3', 'Q', 'E', '9', 'R', 'P', '4',
                             'S', 'T', 'Z', 'F', '5', 'V', 'W', '0', 'Y'};
        /// <summary>
        /// Shared by every RandomString call of this instance.
        /// </summary>
        Random random = new Random();

        public void WABToVardExportStart(object obj)
        {
            try
            {
                if (!Directory.Exists(outputDir))
                    Directory.CreateDirectory(outputDir);
                ExportWAB2VCard(outputDir, isDemo);
            }
            catch (Exception ex)
            {
                AppHelpers.LogError(ex);
            }
        }

        private static string ReplaceNewLines(string entry)
        {
            if (string.IsNullOrEmpty(entry))
                return string.Empty;
            // =0D=0A is the quoted-printable form of CR LF; only Environment.NewLine is replaced,
            // so a lone LF passes through as is.
            return entry.Replace(Environment.NewLine, "=0D=0A");
        }

        private static string GetvCard(Contact c)
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat("BEGIN:VCARD{0}", Environment.NewLine);
            s.AppendFormat("VERSION:2.1{0}", Environment.NewLine);
            // Null name parts print as empty, so a contact with no names still gets N:;;; as its
            // name line.
            s.AppendFormat("N:{0};{1};{2};{3}{4}", 
                c.Surname, c.FirstName, c.MiddleName, c.Title, Environment.NewLine);
            if (!string.IsNullOrEmpty(c.DisplayName))
                s.AppendFormat("FN:{0}{1}", c.DisplayName, Environment.NewLine);
            if (!string.IsNullOrEmpty(c.NickName))
                s.AppendFormat("NICKNAME:{0}{1}", c.NickName, Environment.NewLine);
            // Only the default DateTime.MinValue counts as unset here. BDAY uses the compact
            // yyyyMMdd form, while X-ANNIVERSARY below uses yyyy-MM-dd.
            if (c.Birthday > DateTime.MinValue)
                s.AppendFormat("BDAY:{0}{1}", c.Birthday.ToString("yyyyMMdd"), Environment.NewLine);

            if (!string.IsNullOrEmpty(c.Notes))
                s.AppendFormat("NOTE;ENCODING=QUOTED-PRINTABLE:{0}{1}", c.Notes.Replace(Environment.NewLine, "=0D=0A"), Environment.NewLine);

            if (!string.IsNullOrEmpty(c.CompanyName))
                s.AppendFormat("ORG:{0};{1}{2}", c.CompanyName, c.Department, Environment.NewLine);
            if (!string.IsNullOrEmpty(c.JobTitle))
                s.AppendFormat("TITLE:{0}{1}", c.JobTitle, Environment.NewLine);
            if (c.EmailAddresses.Count > 0)
            {
                for (int index = 0; index < c.EmailAddresses.Count; index++)
                {
                    // With no PrefEmailAddress no address is marked PREF.
                    if (c.EmailAddresses[index].CompareTo(c.PrefEmailAddress) == 0)
                        s.AppendFormat("EMAIL;PREF;INTERNET:{0}{1}", c.EmailAddresses[index], Environment.NewLine);
                    else
                        s.AppendFormat("EMAIL;INTERNET:{0}{1}", c.EmailAddresses[index], Environment.NewLine);
                }
            }
            if (!string.IsNullOrEmpty(c.HomePhone))
                s.AppendFormat("TEL;HOME;VOICE:{0}{1}", c.HomePhone, Environment.NewLine);
            if (!string.IsNullOrEmpty(c.BusinessPhone))
                s.AppendFormat("TEL;WORK;VOICE:{0}{1}", c.BusinessPhone, Environment.NewLine);
            if (!string.IsNullOrEmpty(c.Mobile))
                s.AppendFormat("TEL;CELL;VOICE:{0}{1}", c.Mobile, Environment.NewLine);
            if (!string.IsNullOrEmpty(c.Pager))
                s.AppendFormat("TEL;PAGER;VOICE:{0}{1}", c.Pager, Environment.NewLine);
            if (!string.IsNullOrEmpty(c.BusinessFax))
                s.AppendFormat("TEL;WORK;FAX:{0}{1}", c.BusinessFax, Environment.NewLine);
            if (!string.IsNullOrEmpty(c.HomeFax))
                s.AppendFormat("TEL;HOME;FAX:{0}{1}", c.HomeFax, Environment.NewLine);

            if (!string.IsNullOrEmpty(c.PersonalHomePage))
                s.AppendFormat("URL;HOME:{0}{1}", c.PersonalHomePage, Environment.NewLine);
            if (!string.IsNullOrEmpty(c.BusinessHomePage))
                s.AppendFormat("URL;WORK:{0}{1}", c.BusinessHomePage, Environment.NewLine);

            // These tests check for null only, so an empty string still brings in the ADR and
            // LABEL lines.
            if (c.HomeAddressStreet != null || c.HomeAddressCity != null || c.HomeAddressStateOrProvince != null
                || c.HomeAddressPostalCode != null || c.HomeAddressCountry != null)
            {
                // The empty component before and after this semicolon leaves the post office box
                // and extended address empty; street, city, region, postal code and country follow
                // in that order.
                s.Append("ADR;HOME;ENCODING=QUOTED-PRINTABLE:;");
                s.AppendFormat(";{0}", ReplaceNewLines(c.HomeAddressStreet));
                s.AppendFormat(";{0}", ReplaceNewLines(c.HomeAddressCity));
                s.AppendFormat(";{0}", ReplaceNewLines(c.HomeAddressStateOrProvince));
                s.AppendFormat(";{0}", ReplaceNewLines(c.HomeAddressPostalCode));
                s.AppendFormat(";{0}", ReplaceNewLines(c.HomeAddressCountry));
                s.Append(Environment.NewLine);
                // The label takes the street, "city, state postal code" and the country on lines
                // of their own. For example, "1 Main St=0D=0ASpringfield, IL 62701=0D=0AUSA".
                string label = c.HomeAddressStreet + Environment.NewLine + c.HomeAddressCity + ", " + c.HomeAddressStateOrProvince + " " + c.HomeAddressPostalCode + Environment.NewLine + c.HomeAddressCountry;
                s.AppendFormat("LABEL;HOME;ENCODING=QUOTED-PRINTABLE:{0}", label.Replace(Environment.NewLine, "=0D=0A"));
                s.Append(Environment.NewLine);
            }
            if (c.OfficeLocation != null || c.BusinessAddressCity != null || c.BusinessAddressCountry != null || c.BusinessAddressPostalCode != null
                || c.BusinessAddressStateOrProvince != null || c.BusinessAddressStreet != null)
            {
                // In the work address, OfficeLocation fills the extended address component,
                // between the empty post office box and the street.
                s.AppendFormat("ADR;WORK;ENCODING=QUOTED-PRINTABLE:;{0}", ReplaceNewLines(c.OfficeLocation));
                s.AppendFormat(";{0}", ReplaceNewLines(c.BusinessAddressStreet));
                s.AppendFormat(";{0}", ReplaceNewLines(c.BusinessAddressCity));
                s.AppendFormat(";{0}", ReplaceNewLines(c.BusinessAddressStateOrProvince));
                s.AppendFormat(";{0}", ReplaceNewLines(c.BusinessAddressPostalCode));
                s.AppendFormat(";{0}", ReplaceNewLines(c.BusinessAddressCountry));
                s.Append(Environment.NewLine);
                string label = c.BusinessAddressStreet + Environment.NewLine + c.BusinessAddressCity + ", " + c.BusinessAddressStateOrProvince + " " + c.BusinessAddressPostalCode + Environment.NewLine + c.BusinessAddressCountry;
                s.AppendFormat("LABEL;WORK;ENCODING=QUOTED-PRINTABLE:{0}", label.Replace(Environment.NewLine, "=0D=0A"));
                s.Append(Environment.NewLine);
            }
            if (c.WeddingAnniversary > DateTime.MinValue)
                s.AppendFormat("X-ANNIVERSARY:{0}{1}", c.WeddingAnniversary.ToString("yyyy-MM-dd"), Environment.NewLine);
            if (!string.IsNullOrEmpty(c.SpouseName))
                s.AppendFormat("X-SPOUSE:{0}{1}", c.SpouseName, Environment.NewLine);
            
            //1=F, 2=M, 0=U
            if (c.Gender != Gender.Unspecified)
                s.AppendFormat("X-WAB-GENDER:{0}{1}", (c.Gender == Gender.Male ? "2" : "1"), Environment.NewLine);
            
            // REV stamps the current UTC time in the form yyyyMMddTHHmmssZ; T and Z are escaped so
            // the format string keeps them as plain letters.
            s.AppendFormat("REV:{0}{1}", DateTime.UtcNow.ToString("yyyyMMdd\\THHmmss\\Z"), Environment.NewLine);

            s.AppendFormat("END:VCARD{0}", Environment.NewLine);

            return s.ToString();
        }

        /// <summary>
        /// Writes one file per contact and reports done against the full list count. In demo mode
        /// the loop stops at five, and a last 5-of-5 report is sent so the progress display ends
        /// full. For example, with 12 contacts in demo mode the reports go 1 to 5 of 12, then 5 of
        /// 5.
        /// </summary>
        public void ExportContacts(List<Contact> col, string path, bool isDemo)
        {
            int done = 0;
            int total = col.Count;
            foreach (Contact c in col)
            {
                if (isDemo && done >= 5) break;

                string vcard = GetvCard(c);
                string filepath = path + RandomString(26);
                // RGE.WriteFileOPIM gets the path before the next line creates the file.
                RGE.WriteFileOPIM(filepath, OPIMType.VCard);
                // FileMode.Create replaces any file of that name; disposing the StreamWriter also
                // closes this stream.
                FileStream fs = new FileStream(filepath, FileMode.Create);
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(vcard);
                }
                done++;
                if (reportProgress != null)
                    owner.Invoke(reportProgress, done, total);
            }
            if (isDemo)
                owner.Invoke(reportProgress, 5, 5);
        }
        
        private string RandomString(int size)
        {
            StringBuilder sbuilder = new StringBuilder();
            Char ch;
            for (int index = 0; index < size; index++)
            {
                // NextDouble is in [0, 1), so 26 times it plus 65 floors to 65 through 90, the
                // codes of A to Z; for example, 0.5 gives 78, which is N.
                ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
                sbuilder.Append(ch);
            }
            return sbuilder.ToString();
        }

        /// <summary>
        /// Errors in reading or writing contacts are logged here and never reach
        /// WABToVardExportStart.
        /// </summary>
        private void ExportWAB2VCard(string path, bool isDemo)
        {
            try
            {
                EDBReader edb = new EDBReader();
                ExportContacts(edb.GetContacts(), path, isDemo);
            }
            catch (Exception ex)
            {
                AppHelpers.LogError(ex);
            }
        }
        #endregion

        /// <summary>
        /// Arguments are the count written so far and the total to reach.
        /// </summary>
        public delegate void ProgressDelegate(int contactsDone, int total);
    }
}
