/*
 * Supplies the seven TNF choices "0x00" to "0x06" for display and maps a chosen name back to the
 * NdefLibrary type name format. The names in GetTypes are the exact strings forName compares
 * against, so a choice taken from that list maps back to its matching format. NdefType only pairs
 * a name with its description.
 */
using System;
using System.Collections.Generic;
using NdefLibrary.Ndef;

namespace de.talnolio.Model
{
    public class NdefTypeList
    {
        /// <summary>
        /// Returns a list of known ndef types.
        /// </summary>
        /// <returns>A List of Ndeftypes</returns>
        public static List<NdefType> GetTypes()
        {
            var recordTypes = new List<NdefType>();

            recordTypes.Add(new NdefType("0x00", "Empty Record (TNF 0)"));
            recordTypes.Add(new NdefType("0x01", "Well Known Type (TNF 1)"));
            recordTypes.Add(new NdefType("0x02", "Mime Media Record (TNF 2)"));
            recordTypes.Add(new NdefType("0x03", "Absolute URI Record (TNF 3)"));
            recordTypes.Add(new NdefType("0x04", "External Record (TNF 4)"));
            recordTypes.Add(new NdefType("0x05", "Unknown Record (TNF 5)"));
            recordTypes.Add(new NdefType("0x06", "Unchanged Record (TNF 6)"));

            return recordTypes;
        }

        public static NdefRecord.TypeNameFormatType forName(string name)
        {
            // Null is handled like "0x00" and gives Empty.
            if(name == null)
            {
                return NdefRecord.TypeNameFormatType.Empty;
            }

            // Comparison is exact and case-sensitive, so "0X01" or " 0x01" fall through to
            // Unknown.
            if ("0x00".Equals(name))
            {
                return NdefRecord.TypeNameFormatType.Empty;
            }
            else if ("0x01".Equals(name))
            {
                return NdefRecord.TypeNameFormatType.NfcRtd;
            }
            else if ("0x02".Equals(name))
            {
                return NdefRecord.TypeNameFormatType.Mime;
            }
            else if ("0x03".Equals(name))
            {
                return NdefRecord.TypeNameFormatType.Uri;
            }
            else if ("0x04".Equals(name))
            {
                return NdefRecord.TypeNameFormatType.ExternalRtd;
            }
            else if ("0x05".Equals(name))
            {
                return NdefRecord.TypeNameFormatType.Unknown;
            }
            else if ("0x06".Equals(name))
            {
                return NdefRecord.TypeNameFormatType.Unchanged;
            }
            else
            {
                // Any unmatched name gives Unknown, the same result as "0x05", so a caller cannot
                // tell the two apart.
                return NdefRecord.TypeNameFormatType.Unknown;
            }
        }
        

    }

    public class NdefType
    {
        public string name { get; set; }
        public string description { get; set; }

        /// <summary>
        /// Create a NdefType
        /// </summary>
        /// <param name="name">Ndef Type Name</param>
        /// <param name="description">Description of type</param>
        public NdefType(string name, string description)
        {
            this.name = name;
            this.description = description;
        }
    }
}
