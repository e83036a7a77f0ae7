/*
 * Holds a MIME-type NDEF entry. Content is used as text or, when isByte is set, as a hex string.
 * ContentByteSizeNDEF builds one record from MimeType and that payload and measures the serialized
 * message. GetTitle gives a display label, preferring AltLabel.
 */
using NdefLibrary.Ndef;
using System;
using System.Text;
using de.talnolio.Services;

namespace de.talnolio.Model
{
    public class MimeTypeTag : BaseTag
    {
        public MimeTypeTag()
        {
            this.tagType = BaseTag.TagType.MIMETYPE;
        }

        public MimeTypeTag(string content)
        {
            this.Content = content;
            this.tagType = BaseTag.TagType.MIMETYPE;
        }

        public MimeTypeTag(String mimetype, string content)
        {
            this.Content = content;
            this.MimeType = mimetype;
            this.tagType = BaseTag.TagType.MIMETYPE;
        }

        public MimeTypeTag(string mimetype, string content,string altLabel)
        {
            this.Content = content;
            this.MimeType = mimetype;
            this.AltLabel = altLabel;
            this.tagType = BaseTag.TagType.MIMETYPE;
        }

        public string Content { get; set; }
        public string MimeType { get; set; }
        /// <summary>
        /// No constructor sets isByte, so it stays false until assigned, and Content is then
        /// treated as text.
        /// </summary>
        public bool isByte { get; set; }

        public override int ContentByteSizeNDEF()
        {
            NdefMessage message = new NdefMessage();
            NdefRecord record = new NdefRecord();
            record.Type = Encoding.UTF8.GetBytes(this.MimeType);

            // isByte chooses hex decoding through getBytes; otherwise the UTF-8 bytes of Content
            // form the payload.
            if (isByte)
            {
                record.Payload = getBytes();
            }
            else
            {
                record.Payload = Encoding.UTF8.GetBytes(this.Content);
            }

            record.TypeNameFormat = NdefRecord.TypeNameFormatType.NfcRtd;
            message.Add(record);
            // The result is the whole serialized message length, including record header bytes,
            // not just the payload.
            return message.ToByteArray().Length;
        }

        public override string GetTitle()
        {
            if (AltLabel != null && AltLabel != "")
            {
                return AltLabel + " / " + Content.Truncate(21);

            }
            
            return this.Content;
        }

        /// <summary>
        /// Removes spaces, then reads two characters per byte with the high nibble first. Halving
        /// the length with a shift drops an odd leftover character. Example: "0A ff" becomes
        /// "0Aff", giving the two bytes 0x0A and 0xFF.
        /// </summary>
        public byte[] getBytes()
        { 
            String s = Content;
            s = s.Replace(" ", "");
            byte[] bytes = new byte[s.Length >> 1];
            for (int i = 0; i < (s.Length >> 1); ++i)
            {
                bytes[i] = (byte)((GetHexVal(s[i << 1]) << 4) + (GetHexVal(s[(i << 1) + 1])));
            }
            return bytes;
        }

        static int GetHexVal(char hex)
        {
            int val = hex;
            // Digits (code below 58) subtract 48, uppercase letters (below 97) subtract 55 and
            // lowercase letters subtract 87. For example, 'A' (65) gives 10 and 'f' (102) gives
            // 15.
            return val - (val < 58 ? 48 : (val < 97 ? 55 : 87));
        }
    }
}
