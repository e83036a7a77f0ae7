using de.talnolio.Model;
using de.talnolio.VCardSDK;
using NdefLibrary.Ndef;
using Xunit;

namespace de.talnolio.Tests
{
    /// <summary>
    /// Sizes are the encoded NDEF message: 3 header bytes (flags, type length, payload length) and
    /// the type for each short record, then the payload.
    /// </summary>
    public class BaseTagTests
    {
        [Fact]
        public void SizesAreThoseOfTheEncodedMessage()
        {
            // "https://www." is abbreviated to one byte: 3 + 1 ("U") + 1 + 11 ("example.org").
            Assert.Equal(16, new URLTag("https://www.example.org").ContentByteSizeNDEF());
            // Status byte and language code "en" before the text: 3 + 1 ("T") + 3 + 5.
            Assert.Equal(12, new TextTag("Hallo").ContentByteSizeNDEF());
            Assert.Equal(16, new DNATag("https://www.example.org", null, null, null, null).ContentByteSizeNDEF());
            Assert.Equal(0, new URLTag().ContentByteSizeNDEF());
            // Multi tags count type and payload characters of each filled slot only.
            Assert.Equal(12, new MultiNdefTag { RecordType1 = "U", RecordPayload1 = "example.org", RecordType2 = "T" }.ContentByteSizeNDEF());

            Profile card = new Profile { Firstname = "Max", Lastname = "Mustermann" };
            int vcardText = VCardUtil.CreateVCard(card, true).Length;
            // 3 + 12 ("text/x-vCard") + the vCard text.
            Assert.Equal(15 + vcardText, new VCardTag(card).ContentByteSizeNDEF());

            // A payload of 256 bytes or more takes a four-byte length: 6 + 10 ("text/plain") + 256.
            Assert.Equal(272, new MimeTypeTag("text/plain", new string('a', 256)).ContentByteSizeNDEF());
        }

        [Fact]
        public void TlvSizeAddsThreeBytesUpTo254AndFiveAbove()
        {
            Assert.Equal(257, new BinaryTag(new string('x', 254)).ContentSizeNDEFTLV());
            Assert.Equal(260, new BinaryTag(new string('x', 255)).ContentSizeNDEFTLV());
        }

        [Theory]
        [InlineData(45, "Ultralight, NTAG213, NTAG215, NTAG216")]
        [InlineData(46, "NTAG213, NTAG215, NTAG216")]
        [InlineData(141, "NTAG213, NTAG215, NTAG216")]
        [InlineData(142, "NTAG215, NTAG216")]
        [InlineData(480, "NTAG215, NTAG216")]
        [InlineData(481, "NTAG216")]
        [InlineData(888, "NTAG216")]
        [InlineData(889, "")]
        public void SuitableTagsFollowTheSizeRanges(int size, string expected)
        {
            Assert.Equal(expected, new BinaryTag(new string('x', size)).suitableTags);
        }

        [Fact]
        public void MimeHexContentIsReadAsBytes()
        {
            MimeTypeTag tag = new MimeTypeTag("image/png", "1F a0 0B") { isByte = true };

            Assert.Equal(new byte[] { 0x1F, 0xA0, 0x0B }, tag.getBytes());
            // 3 + 9 ("image/png") + 3 bytes, not the 8 characters.
            Assert.Equal(15, tag.ContentByteSizeNDEF());
        }

        [Theory]
        [InlineData("0x01", NdefRecord.TypeNameFormatType.NfcRtd)]
        [InlineData("0x04", NdefRecord.TypeNameFormatType.ExternalRtd)]
        [InlineData("0x06", NdefRecord.TypeNameFormatType.Unchanged)]
        [InlineData(null, NdefRecord.TypeNameFormatType.Empty)]
        [InlineData("0X01", NdefRecord.TypeNameFormatType.Unknown)]
        public void NdefTypeNamesMapToTheirTypeNameFormat(string? name, NdefRecord.TypeNameFormatType expected)
        {
            Assert.Equal(expected, NdefTypeList.forName(name));
        }
    }
}
