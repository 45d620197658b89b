/*
 * Unit tests for three parts of the exporter, run without the form. One test checks the archive
 * skeleton that RGE.DumpRGEFiles writes into a fresh Desktop folder, comparing each file and its
 * "._" companion with the embedded resources. Another checks how the serial check treats a wrong
 * serial and malformed ones. The last checks the vCard 3.0 text that VCard3.GetVCard builds from a
 * Contact.
 */
using System;
using System.IO;
using WLM2Entourage;
using WLM2Entourage.Properties;
using Xunit;

// The tests share the Desktop's archive folder and one Windows Forms message loop.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WLM2Entourage.Tests
{
    public class CoreTests
    {
        [Fact]
        public void DumpRGEFilesLaysOutTheArchiveSkeletonWithItsCompanions()
        {
            // CleanArchive deletes any archive an earlier test left, so every file asserted below
            // must come from this dump.
            string rge = ExportTests.CleanArchive();
            Directory.CreateDirectory(rge);

            RGE.DumpRGEFiles(AppHelpers.GetOutRGEFolder());

            // Archive.xml is compared as text with a string resource; every other file, companions
            // included, is compared byte for byte.
            Assert.Equal(Resources.Archive, File.ReadAllText(Path.Combine(rge, "Archive.xml")));
            Assert.Equal(Resources.TEXTOPIM, File.ReadAllBytes(Path.Combine(rge, "._Archive.xml")));
            Assert.Equal(Resources.folderOPIM, File.ReadAllBytes(Path.Combine(rge, "._Contents")));
            Assert.Equal(Resources.Info, File.ReadAllBytes(Path.Combine(rge, "Contents", "Info.plist")));
            Assert.Equal(Resources.InfoPlistOPIM, File.ReadAllBytes(Path.Combine(rge, "Contents", "._Info.plist")));
            Assert.Equal(Resources.PkgInfo, File.ReadAllBytes(Path.Combine(rge, "Contents", "PkgInfo")));
            Assert.Equal(Resources.PkgInfoOPIM, File.ReadAllBytes(Path.Combine(rge, "Contents", "._PkgInfo")));
        }

        [Fact]
        public void IsValidRefusesAWrongSerialAndFailsOnMalformedOnes()
        {
            SerialNumberGen gen = new SerialNumberGen();

            // A serial that parses but does not match gives false rather than throwing.
            Assert.False(gen.IsValid("AAAA-AAAA-AAAA"));
            // Fewer than three groups, and a character outside the set in the second place.
            Assert.Throws<IndexOutOfRangeException>(() => gen.IsValid("AAAA"));
            Assert.Throws<DivideByZeroException>(() => gen.IsValid("A?AA-AAAA-AAAA"));
        }

        [Fact]
        public void GetVCardWritesTheGivenFieldsAndLeavesOutTheEmptyOnes()
        {
            // Only names, one address, the home address, a birthday and notes are set, so the loop
            // at the end can check that unset fields are left out.
            Contact c = new Contact();
            c.FirstName = "Ann";
            c.Surname = "Lee";
            c.EmailAddresses.Add("ann@example.com");
            c.PrefEmailAddress = "ann@example.com";
            c.HomeAddressStreet = "12 Oak Street";
            c.HomeAddressCity = "Springfield";
            c.HomeAddressStateOrProvince = "IL";
            c.HomeAddressPostalCode = "62701";
            c.HomeAddressCountry = "USA";
            c.Birthday = new DateTime(1975, 4, 12);
            c.Notes = "Likes tomatoes, beans\r\nand peas; no onions";

            string vcard = VCard3.GetVCard(c);

            Assert.StartsWith("begin:vcard\r\nversion:3.0\r\n", vcard);
            // fn joins the first name and surname with a space, and n puts the surname first,
            // followed by three empty parts.
            Assert.Contains("\r\nfn;charset=utf-8:Ann Lee\r\nn;charset=utf-8:Lee;Ann;;;\r\n", vcard);
            Assert.Contains("\r\nemail;charset=utf-8;type=internet;type=work:ann@example.com\r\n", vcard);
            // The single preferred address is written twice: once as a plain work address and once
            // with type=pref placed before type=work.
            Assert.Contains("\r\nemail;charset=utf-8;type=internet;type=pref;type=work:ann@example.com\r\n", vcard);
            Assert.Contains("\r\nadr;charset=utf-8;type=home:;;12 Oak Street;Springfield;IL;62701;USA\r\n", vcard);
            // The label joins street, "city, state postal code" and country with a literal \n, and
            // its comma is escaped as in any other text value.
            Assert.Contains("\r\nlabel;charset=utf-8;type=home:12 Oak Street\\nSpringfield\\, IL 62701\\nUSA\r\n", vcard);
            Assert.Contains("\r\nbday:1975-04-12\r\n", vcard);
            // Worked case: "Likes tomatoes, beans\r\nand peas; no onions" becomes "Likes
            // tomatoes\, beans\nand peas\; no onions", with the comma and semicolon escaped and
            // CRLF turned into \n.
            Assert.Contains("\r\nnote;charset=utf-8:Likes tomatoes\\, beans\\nand peas\\; no onions\r\n", vcard);
            Assert.EndsWith("\r\nend:vcard\r\n", vcard);
            // "type=work;type=pref" fails if the preferred address line ever puts work before
            // pref.
            foreach (string absent in new[] { "nickname", "title", "org", "url", "tel", "type=work;type=pref", "anniversary", "spouse" })
            {
                Assert.DoesNotContain(absent, vcard);
            }
        }
    }
}
