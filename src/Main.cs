/*
 * Lists the Windows Live Mail accounts found on disk and starts email or contact exports on
 * thread-pool threads. Each export first prepares its output folder and archive skeleton. It then
 * hands an exporter the form, a progress callback, the output path and a demo flag. The demo flag
 * is taken from the serial text box at click time. The progress callbacks update the matching
 * progress bar.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace WLM2Entourage
{
    public partial class Main : Form
    {
        public Main()
        {
            InitializeComponent();

            // Each folder under the Windows Live Mail store root is one account. With no store
            // registered the list stays empty.
            string storeRoot = EDBReader.GetStoreLocation();
            if (Directory.Exists(storeRoot))
            {
                foreach (DirectoryInfo dir in new DirectoryInfo(storeRoot).GetDirectories())
                {
                    accountsList.Items.Add(new WLMAccount { AccountName = dir.Name, DirPath = dir.FullName });
                }
            }
        }

        /// <summary>
        /// Whatever the serial check refuses, or throws on, leaves the export in demo mode.
        /// </summary>
        private bool IsDemo()
        {
            try
            {
                return !new SerialNumberGen().IsValid(serialTextBox.Text);
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Lays out the archive skeleton and the folder that an export writes into, with its "._"
        /// companion.
        /// </summary>
        private void PrepareArchive(string exportFolder)
        {
            // CreateDirectory does nothing if the folder already exists, so repeated exports reuse
            // it.
            Directory.CreateDirectory(exportFolder);
            RGE.DumpRGEFiles(AppHelpers.GetOutRGEFolder());
            RGE.WriteDirectoryOPIM(exportFolder);
        }

        private void exportEmailButton_Click(object sender, EventArgs e)
        {
            PrepareArchive(AppHelpers.GetOutEmailsFolder());
            WLMExporter exporter = new WLMExporter();
            exporter.owner = this;
            exporter.reportProgress = ReportEmailProgress;
            exporter.exportPath = AppHelpers.GetOutEmailsFolder();
            // Only ticked accounts are exported; with none ticked the exporter gets an empty list.
            exporter.accountToExport = accountsList.CheckedItems.Cast<WLMAccount>().ToList();
            exporter.Demo = IsDemo();
            // The conversion runs on a pool thread, so the handler returns at once and the window
            // stays responsive.
            ThreadPool.QueueUserWorkItem(exporter.CovertWLM2Mbox);
        }

        private void exportContactsButton_Click(object sender, EventArgs e)
        {
            PrepareArchive(AppHelpers.GetOutContactsFolder());
            VCardExport exporter = new VCardExport();
            exporter.owner = this;
            exporter.reportProgress = ReportContactsProgress;
            exporter.outputDir = AppHelpers.GetOutContactsFolder();
            exporter.isDemo = IsDemo();
            ThreadPool.QueueUserWorkItem(exporter.WABToVardExportStart);
        }

        private void ReportEmailProgress(int emailsDone, int total)
        {
            // Maximum is set before Value because a ProgressBar rejects a Value above its Maximum;
            // with 40 of 50 done, Maximum becomes 50 and then Value becomes 40.
            emailProgressBar.Maximum = total;
            emailProgressBar.Value = emailsDone;
        }

        private void ReportContactsProgress(int contactsDone, int total)
        {
            // Set in the same order as the email bar, for the same reason.
            contactsProgressBar.Maximum = total;
            contactsProgressBar.Value = contactsDone;
        }
    }
}
