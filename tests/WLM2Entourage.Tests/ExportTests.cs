/*
 * End-to-end tests that drive the exports through the form Main, as a user would. Each test clears
 * the Desktop archive and opens Main with chosen accounts ticked. It then clicks an export button
 * and pumps the message loop until the matching progress bar is full. Only after the form is
 * disposed does it inspect the mbox files, vCards and "._" companion files that were written.
 * CleanArchive is also used by CoreTests, which is why it is public.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using WLM2Entourage;
using WLM2Entourage.Properties;
using Xunit;

namespace WLM2Entourage.Tests
{
    /// <summary>
    /// Runs the exports the way a user does, through the form Main, with the sample store of
    /// stubs/ registered (tests/run.sh) and no serial number, so in demo mode.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// Returns the archive path after recursively deleting any folder already there; it does
        /// not create the folder, so the export or the caller must.
        /// </summary>
        public static string CleanArchive()
        {
            string rge = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "WLM Export.rge");
            if (Directory.Exists(rge))
            {
                Directory.Delete(rge, true);
            }
            return rge;
        }

        private static Main OpenMain(params string[] accountsToCheck)
        {
            Main main = new Main();
            main.Show();
            // Every item is set explicitly, ticked only if its text is among the given names, so
            // with no names (as in the contacts test) every account is unticked.
            for (int i = 0; i < main.accountsList.Items.Count; i++)
            {
                main.accountsList.SetItemChecked(i, accountsToCheck.Contains(main.accountsList.Items[i].ToString()));
            }
            return main;
        }

        /// <summary>
        /// Runs the form's message loop until the export on the thread pool has done its work.
        /// </summary>
        private static void PumpUntil(Func<bool> done)
        {
            // The 30-second limit makes a hung export fail the test instead of blocking the run;
            // the Sleep keeps the wait from spinning.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // done is checked once more after the loop, so leaving it on the time limit fails with
            // this message.
            Assert.True(done(), "the export did not finish");
        }

        private static bool Full(ProgressBar bar, int total)
        {
            // Both the maximum and the value must match, so Full(bar, 4) is false for a bar at 4
            // of 8.
            return bar.Maximum == total && bar.Value == total;
        }

        [Fact]
        public void MainListsOneAccountForEachFolderOfTheStore()
        {
            // The form is never shown here, so the accounts are already listed once it is
            // constructed; sorting the names makes the check independent of list order.
            using (Main main = new Main())
            {
                Assert.Equal("Windows Live Mail to Entourage", main.Text);
                Assert.Equal(new[] { "Home Mail", "Work Mail" }, main.accountsList.Items.Cast<WLMAccount>().Select(a => a.AccountName).OrderBy(n => n));
            }
        }

        [Fact]
        public void ExportEmailWritesOneMboxAFolderWithItsCompanion()
        {
            string rge = CleanArchive();
            string account = Path.Combine(rge, "Mail", "On My Computer", "Home Mail");
            // The account root has an mbox named after the account, and each folder, including the
            // nested Family, has one mbox named after itself.
            string[] mboxes = { Path.Combine(account, "Home Mail.mbox"), Path.Combine(account, "Inbox", "Inbox.mbox"),
                                Path.Combine(account, "Inbox", "Family", "Family.mbox"), Path.Combine(account, "Sent Items", "Sent Items.mbox") };
            // The companion sits beside its file or folder: ".../Inbox/Inbox.mbox" gives
            // ".../Inbox/._Inbox.mbox", and ".../Inbox" gives ".../._Inbox".
            Func<string, string> companion = p => Path.Combine(Path.GetDirectoryName(p), "._" + Path.GetFileName(p));

            using (Main main = OpenMain("Home Mail"))
            {
                main.exportEmailButton.PerformClick();
                // The wait needs both the bar at 4 of 4 and every mbox companion on disk before
                // any assertion runs.
                PumpUntil(() => Full(main.emailProgressBar, 4) && mboxes.All(m => File.Exists(companion(m))));
            }

            Assert.True(File.Exists(Path.Combine(rge, "Archive.xml")));
            // Every folder from Mail down, including the intermediate "Mail" and "On My Computer",
            // gets the same folder companion.
            foreach (string folder in new[] { Path.Combine(rge, "Mail"), Path.Combine(rge, "Mail", "On My Computer"), account,
                                              Path.Combine(account, "Inbox"), Path.Combine(account, "Inbox", "Family"), Path.Combine(account, "Sent Items") })
            {
                Assert.Equal(Resources.folderOPIM, File.ReadAllBytes(companion(folder)));
            }
            foreach (string mbox in mboxes)
            {
                Assert.Equal(Resources.MBOXOPIM, File.ReadAllBytes(companion(mbox)));
            }
            // Work Mail was left unticked, so nothing is written for it.
            Assert.False(Directory.Exists(Path.Combine(rge, "Mail", "On My Computer", "Work Mail")));
            // The account root's own mbox is created but stays empty.
            Assert.Equal("", File.ReadAllText(mboxes[0]));

            string inbox = File.ReadAllText(mboxes[1]);
            // Line endings in the mbox are LF only.
            Assert.DoesNotContain("\r", inbox);
            // The separator line holds the sender address and the date; the hour is matched
            // loosely with \d\d.
            Assert.Matches(new Regex(@"^From ann@example\.com Mon Mar 02 \d\d:05:00 2009\nFrom: Ann Lee <ann@example\.com>\n", RegexOptions.Multiline), inbox);
            // A body line that starts with "From " is written as ">From ", so a reader does not
            // take it for a new message.
            Assert.Contains("\nDinner is at seven.\n>From the garden: tomatoes and beans.\nAnn\n", inbox);
            // A message with no sender or date still gets a separator, with "-" and 1 January
            // 1900.
            Assert.Matches(new Regex(@"^From - Mon Jan 01 00:00:00 1900\nTo: Me <me@example\.com>\n", RegexOptions.Multiline), inbox);
            Assert.Matches(@"^From bob@example\.com Tue Mar 10 \d\d:30:00 2009\n", File.ReadAllText(mboxes[2]));
            // Each message is closed once read, so nothing holds the store's files open.
            foreach (string eml in Directory.GetFiles(Path.Combine(EDBReader.GetStoreLocation(), "Home Mail"), "*.eml", SearchOption.AllDirectories))
            {
                // Opening with FileShare.None throws IOException while any other handle to the
                // file is open, so this Dispose is the whole check.
                new FileStream(eml, FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
            }
        }

        [Fact]
        public void ExportEmailStopsAtFiveMessagesInDemoModeAndFillsTheBar()
        {
            string rge = CleanArchive();

            using (Main main = OpenMain("Home Mail", "Work Mail"))
            {
                main.exportEmailButton.PerformClick();
                // Both accounts are ticked, and the bar still ends full at 8 even though the
                // export stops early.
                PumpUntil(() => Full(main.emailProgressBar, 8));
            }

            // Companion files are skipped, and since body lines starting "From " were quoted as
            // ">From ", each remaining "From " line counts exactly one message.
            int messages = Directory.GetFiles(Path.Combine(rge, "Mail"), "*.mbox", SearchOption.AllDirectories)
                .Where(f => !Path.GetFileName(f).StartsWith("._"))
                .Sum(f => File.ReadAllLines(f).Count(l => l.StartsWith("From ")));
            Assert.Equal(5, messages);
        }

        [Fact]
        public void ExportContactsWritesOneVCardAContactUpToFiveInDemoMode()
        {
            string rge = CleanArchive();
            string contacts = Path.Combine(rge, "Contacts");

            // No account is ticked: the contacts export does not depend on the account list.
            using (Main main = OpenMain())
            {
                main.exportContactsButton.PerformClick();
                PumpUntil(() => Full(main.contactsProgressBar, 5));
            }

            // The Contacts folder gets its folder companion beside it at the archive root.
            Assert.Equal(Resources.folderOPIM, File.ReadAllBytes(Path.Combine(rge, "._Contacts")));
            string[] cards = Directory.GetFiles(contacts).Where(f => !Path.GetFileName(f).StartsWith("._")).ToArray();
            Assert.Equal(5, cards.Length);
            foreach (string card in cards)
            {
                Assert.Equal(Resources.VCARDOPIM, File.ReadAllBytes(Path.Combine(contacts, "._" + Path.GetFileName(card))));
            }
            string[] texts = cards.Select(File.ReadAllText).ToArray();
            // These cards are vCard 2.1 with upper-case names and LF line endings, unlike the
            // lower-case, CRLF vCard 3.0 text of VCard3 in CoreTests.
            string ann = Assert.Single(texts, t => t.Contains("\nN:Lee;Ann;Marie;\n"));
            Assert.StartsWith("BEGIN:VCARD\nVERSION:2.1\n", ann);
            // The preferred address comes first and is the only one marked PREF.
            Assert.Contains("\nEMAIL;PREF;INTERNET:ann@example.com\nEMAIL;INTERNET:ann.lee@work.example.com\n", ann);
            Assert.Contains("\nX-WAB-GENDER:1\n", ann);
            Assert.Contains("\nBDAY:19750412\n", ann);
            // Address and label are quoted-printable, with CRLF encoded as =0D=0A; the label's
            // comma is not escaped, unlike in 3.0.
            Assert.Contains("\nADR;HOME;ENCODING=QUOTED-PRINTABLE:;;12 Oak Street;Springfield;IL;62701;USA\nLABEL;HOME;ENCODING=QUOTED-PRINTABLE:12 Oak Street=0D=0ASpringfield, IL 62701=0D=0AUSA\n", ann);
            Assert.Contains("\nNOTE;ENCODING=QUOTED-PRINTABLE:Met at the garden show.=0D=0ALikes tomatoes.\n", ann);
            // The note appears only once, in its quoted-printable form.
            Assert.DoesNotContain("\nNOTE:", ann);
            Assert.Contains("\nX-WAB-GENDER:2\n", Assert.Single(texts, t => t.Contains("\nN:Lee;Bob;;\n")));
            // A contact with only a name yields just N plus a REV stamp in UTC, written as eight
            // digits, T, six digits and Z.
            Assert.Matches(@"^BEGIN:VCARD\nVERSION:2.1\nN:Stone;Eve;;\nREV:\d{8}T\d{6}Z\nEND:VCARD\n$", Assert.Single(texts, t => t.Contains("Eve")));
            // The sixth contact falls to the demo limit, and the table whose name holds "Write" is skipped.
            Assert.DoesNotContain(texts, t => t.Contains("Frank") || t.Contains("Pending"));

            // A contact with addresses but none preferred is written too, with no PREF.
            Contact gus = new Contact();
            gus.FirstName = "Gus";
            gus.EmailAddresses.Add("gus@example.com");
            // This runs straight on VCardExport without the form and writes into the same Contacts
            // folder used above, so the next check searches every card there.
            new VCardExport().ExportContacts(new List<Contact> { gus }, AppHelpers.GetOutContactsFolder(), false);
            Assert.Contains(Directory.GetFiles(contacts), f => File.ReadAllText(f).Contains("\nEMAIL;INTERNET:gus@example.com\n"));
        }
    }
}
