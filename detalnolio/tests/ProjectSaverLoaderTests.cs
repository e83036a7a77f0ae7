/*
 * Saves an NFCProject holding one tag of each of the seven kinds to a temporary .nfcproj file,
 * loads it back and compares the fields. A missing or truncated file must load as null instead of
 * throwing. The vCard tag is compared through the full vCard text both profiles produce, and the
 * mail privacy is checked separately.
 */
using System;
using System.Collections.Generic;
using System.IO;
using de.talnolio.Model;
using de.talnolio.Services;
using de.talnolio.VCardSDK;
using Xunit;

namespace de.talnolio.Tests
{
    public class ProjectSaverLoaderTests
    {
        /// <summary>
        /// Built anew on each call, so the saved profile and the profile it is compared against are
        /// separate objects with equal values.
        /// </summary>
        private static Profile Card()
        {
            Profile card = new Profile { Prefix = "Dr.", Firstname = "Max", Lastname = "Mustermann", Suffix = "", Company = "Muster GmbH", Website = "https://www.example.org" };
            card.NumberItems.Add(new NumberItem(PrivacyType.WORK, NumberType.CELL, "0170 123456"));
            card.EMailItems.Add(new MailItem { EMail = "max@example.org", Privacy = PrivacyType.HOME });
            card.AddressItems.Add(new AddressItem { Street = "Hauptstr. 1", Zip = "12345", City = "Berlin", Country = "Deutschland" });
            return card;
        }

        [Fact]
        public void SavedProjectLoadsWithTheSameTags()
        {
            // A fixed value rather than the current time, so the loaded lastWritten can be
            // compared exactly.
            DateTime written = new DateTime(2026, 12, 1, 10, 30, 0);
            NFCProject project = new NFCProject
            {
                urlTags = new List<URLTag> { new URLTag("https://www.example.org/{uid}") { AltLabel = "Start", timesWritten = 3, lastWritten = written } },
                textTags = new List<TextTag> { new TextTag("Hallo Welt", "Gruß") },
                mimeTypeTags = new List<MimeTypeTag> { new MimeTypeTag("image/png", "1F A0") { isByte = true } },
                vcardTags = new List<VCardTag> { new VCardTag(Card()) },
                binaryTags = new List<BinaryTag> { new BinaryTag("rohe Daten") { label = "Binär" } },
                multiTags = new List<MultiNdefTag> { new MultiNdefTag { NdefType1 = "0x01", RecordType1 = "U", RecordPayload1 = "https://example.org", NdefType2 = "0x04", RecordType2 = "android.com:pkg", RecordPayload2 = "org.example" } },
                dnaTags = new List<DNATag> { new DNATag("https://example.org/dna", new string('0', 32), new string('1', 32), new string('2', 32), new string('3', 32)) }
            };
            // A GUID file name keeps parallel runs from sharing the file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".nfcproj");

            // saveProject reports success as true.
            Assert.True(ProjectSaverLoader.saveProject(path, project));
            NFCProject loaded = ProjectSaverLoader.loadProject(path);
            // Deleted before the assertions, so the file goes even when one of them fails.
            File.Delete(path);

            URLTag url = Assert.Single(loaded.urlTags);
            Assert.Equal(("https://www.example.org/{uid}", "Start", 3, written), (url.url, url.AltLabel, url.timesWritten, url.lastWritten.Value));
            TextTag text = Assert.Single(loaded.textTags);
            Assert.Equal(("Hallo Welt", "Gruß"), (text.content, text.AltLabel));
            MimeTypeTag mime = Assert.Single(loaded.mimeTypeTags);
            // The hex content comes back as the text that was written, with isByte kept.
            Assert.Equal(("image/png", "1F A0", true), (mime.MimeType, mime.Content, mime.isByte));
            BinaryTag binary = Assert.Single(loaded.binaryTags);
            Assert.Equal(("rohe Daten", "Binär"), (binary.content, binary.label));
            MultiNdefTag multi = Assert.Single(loaded.multiTags);
            // The third slot was never set and must come back null.
            Assert.Equal(("U", "https://example.org", "0x04", "org.example", null), (multi.RecordType1, multi.RecordPayload1, multi.NdefType2, multi.RecordPayload2, multi.RecordPayload3));
            DNATag dna = Assert.Single(loaded.dnaTags);
            // The four keys all differ, so keys loaded into the wrong slots would fail the two
            // that are checked.
            Assert.Equal(("https://example.org/dna", new string('1', 32), new string('3', 32)), (dna.url, dna.newMasterKey, dna.sdmFileKey));

            Profile card = Assert.Single(loaded.vcardTags).card;
            // The full (false) form of the vCard is compared, which holds every field the profile
            // writes.
            Assert.Equal(VCardUtil.CreateVCard(Card(), false), VCardUtil.CreateVCard(card, false));
            Assert.Equal(PrivacyType.HOME, Assert.Single(card.EMailItems).Privacy);
        }

        [Fact]
        public void MissingOrBrokenFileLoadsAsNull()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".nfcproj");
            // The path was never written, so this checks a missing file.
            Assert.Null(ProjectSaverLoader.loadProject(path));

            // An XML document cut off mid-element makes the file unreadable.
            File.WriteAllText(path, "<NFCProject><urlTags><URLTag>");
            Assert.Null(ProjectSaverLoader.loadProject(path));
            File.Delete(path);
        }
    }
}
