/*
 * Turns folder trees of .eml message files into mbox files, one per folder, under an On My
 * Computer folder in exportPath, with one subtree per account. CovertWLM2Mbox first counts the
 * .eml files of all accounts into total, then walks each account with ExtractEmails. ExtractEmails
 * recurses into subfolders and passes each message through ConvertEML2Mbox. The shared total and
 * done fields carry the count across the recursion and feed reportProgress, invoked on owner's
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;


namespace WLM2Entourage
{
    public class WLMExporter
    {
        private const string identities = "Identities\\";

        public ProgressDelegate reportProgress;
        public Form owner;
        public List<WLMAccount> accountToExport { get; set; }

        private int total;
        private int done;

        public string exportPath { get; set; }

        public bool Demo { get; set; }
        
        /// <summary>
        /// Adds to total without resetting it, so the caller zeroes total first; subfolders are
        /// counted before the folder's own files.
        /// </summary>
        public void CountEmlFiles(DirectoryInfo dir)
        {
            DirectoryInfo[] subdirectoryEntries = dir.GetDirectories();
            foreach (DirectoryInfo subdir in subdirectoryEntries)
            {
                CountEmlFiles(subdir);
            }
            total += dir.GetFiles("*.eml").Length;
        }

        public void CovertWLM2Mbox(object obj)
        {
            total = 0;
            done = 0;

            foreach (WLMAccount ac in accountToExport)
                CountEmlFiles(new DirectoryInfo(ac.DirPath));


            RGE.WriteDirectoryOPIM(exportPath + "On My Computer" + Path.DirectorySeparatorChar);
            foreach (WLMAccount ac in accountToExport)
            {
                try
                {
                    if (Demo && done >= 5) break;
                    ExtractEmails(new DirectoryInfo(ac.DirPath), exportPath
                                                             + Path.DirectorySeparatorChar
                                                             + "On My Computer"
                                                             + Path.DirectorySeparatorChar
                                                             + ac.AccountName);
                }
                catch (InvalidOperationException)
                {
                    // An InvalidOperationException ends the whole export at once, with no message
                    // and no final progress report; any other error skips only that account.
                    return;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error 31: Unable to export emails from account " + ac.AccountName);
                    AppHelpers.LogError(ex);
                }
            }
            // A last report of total out of total marks the end, also when demo mode stopped
            // early.
            if (total >= 0 && reportProgress != null)
                owner.Invoke(reportProgress, total, total);
        }

        //recursive function
        private void ExtractEmails(DirectoryInfo folderToExtract, string root)
        {
            string exportDir = root + Path.DirectorySeparatorChar;
            // exportDir ends with a separator, so GetDirectoryName yields root itself, and root is
            // the folder created.
            Directory.CreateDirectory(Path.GetDirectoryName(exportDir));
            RGE.WriteDirectoryOPIM(Path.GetDirectoryName(exportDir));
            // The mbox takes the folder's own name, for example "...\Inbox\" (or ".../Inbox/")
            // gives "...\Inbox\Inbox.mbox".
            String filename = exportDir + Path.GetFileName(exportDir.TrimEnd('\\', Path.DirectorySeparatorChar)) + ".mbox";
            // In demo mode the folder is still created, but once five messages are done no mbox
            // file is written for it.
            if (Demo && done >= 5)
                return;
            FileInfo[] files = folderToExtract.GetFiles("*.eml");

            using (StreamWriter sw = new StreamWriter(filename))
            {
                for (int i = 0; i < files.Length; i++)
                {
                    if (Demo && done >= 5) break;
                    sw.Write(ConvertEML2Mbox(files[i].FullName));
                    done++;
                    if (reportProgress != null)
                        owner.Invoke(reportProgress, done, total);
                }
            }
            RGE.WriteFileOPIM(filename, OPIMType.MBox);

            DirectoryInfo[] subdirectoryEntries = folderToExtract.GetDirectories();
            foreach (DirectoryInfo subdir in subdirectoryEntries)
            {
                // Subfolder names are appended to this folder's output path, so the output tree
                // mirrors the source tree.
                ExtractEmails(subdir, root + Path.DirectorySeparatorChar + subdir.Name);
            }

        }

        string ConvertEML2Mbox(string emlFile)
        {
            StreamReader sr = new StreamReader(emlFile);
            string email = sr.ReadToEnd();
            sr.Close();

            string FromLine = "";
            string DateLine = "";

            // At most 45 pieces are made, the last holding the rest of the text, so only the first
            // 44 lines are scanned as headers.
            string[] emailLines = email.Split(new char[] { '\n' }, 45);
            foreach (string s in emailLines)
            {

                if (s.StartsWith("From:"))
                    FromLine = s;

                if (s.StartsWith("Date:"))
                    DateLine = s;

                // A lone \r is the blank line that ends the headers in CRLF text; in LF-only text
                // this never matches.
                if (s == "\r")
                    break;
            }

            // The sender is the text between the first < and the first >; without both, - is used.
            int pos1 = FromLine.IndexOf('<') + 1;
            int pos2 = FromLine.IndexOf('>');
            string fromEmail = "-";

            if (pos1 > 0 && pos2 > 0)
                fromEmail = FromLine.Substring(pos1, pos2 - pos1);

            DateTime d;
            if (!string.IsNullOrEmpty(DateLine))
            {
                DateLine = DateLine.Substring(DateLine.IndexOf(':') + 1);
                // Words are cut from the end until the rest parses, so a value ending in (CEST)
                // that fails is tried again without it. With no space left, the 1900-01-01 default
                // is used.
                while (!DateTime.TryParse(DateLine, out d))
                {
                    int cut = DateLine.LastIndexOf(" ");
                    if (cut < 0)
                    {
                        d = new DateTime(1900, 1, 1);
                        break;
                    }
                    DateLine = DateLine.Substring(0, cut);
                }
            }
            else
            {
                d = new DateTime(1900, 1, 1);
            }

            // With neither a From nor a Date header, the separator line reads From - followed by
            // the 1900-01-01 default in this format.
            string marker = "From " + fromEmail + " " + d.ToString("ddd MMM dd HH:mm:ss yyyy") + "\n";
            // Lines starting with From get a > so mbox readers don't take them for a new message.
            // CRLF then becomes LF, and a line end is added after the message.
            email = email.Replace("\nFrom ", "\n>From ");
            email = email.Replace("\r\n", "\n");
            StringBuilder builder = new StringBuilder(marker);
            builder.Append(email);
            builder.Append("\n");
            return builder.ToString();

        }


        public delegate void ProgressDelegate(int emailsDone, int total);
    }
}
