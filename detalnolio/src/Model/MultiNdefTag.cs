/*
 * Holds up to five NDEF records as separate TNF, record type and payload strings. Both methods
 * count a slot only when its record type and payload are both non-null. NdefType values play no
 * part in either method.
 */
namespace de.talnolio.Model
{
    public class MultiNdefTag:BaseTag
    {
        public string NdefType1 { get; set; }
        public string RecordType1 { get; set; }
        public string RecordPayload1 { get; set; }

        public string NdefType2 { get; set; }
        public string RecordType2 { get; set; }
        public string RecordPayload2 { get; set; }

        public string NdefType3 { get; set; }
        public string RecordType3 { get; set; }
        public string RecordPayload3 { get; set; }

        public string NdefType4 { get; set; }
        public string RecordType4 { get; set; }
        public string RecordPayload4 { get; set; }

        public string NdefType5 { get; set; }
        public string RecordType5 { get; set; }
        public string RecordPayload5 { get; set; }

        /// <summary>
        /// Adds the character lengths of type and payload for each counted slot, with no encoding
        /// or header overhead. Example: RecordType1 "U" with RecordPayload1 "abc", and slot 2 with
        /// a null payload, gives 1 + 3 = 4.
        /// </summary>
        public override int ContentByteSizeNDEF()
        {
            int totalSize = 0;
            if (RecordType1 != null && RecordPayload1 != null)
            {
                totalSize += RecordType1.Length + RecordPayload1.Length;
            }

            if (RecordType2 != null && RecordPayload2 != null)
            {
                totalSize += RecordType2.Length + RecordPayload2.Length;
            }

            if (RecordType3 != null && RecordPayload3 != null)
            {
                totalSize += RecordType3.Length + RecordPayload3.Length;
            }

            if (RecordType4 != null && RecordPayload4 != null)
            {
                totalSize += RecordType4.Length + RecordPayload4.Length;
            }

            if (RecordType5 != null && RecordPayload5 != null)
            {
                totalSize += RecordType5.Length + RecordPayload5.Length;
            }

            return totalSize;


        }

        public override string GetTitle()
        {
            // With a label set, only the first payload is shown, on a second line, whatever the
            // other slots hold. A null payload leaves just the label and the newline.
            if (AltLabel != null && AltLabel != "")
            {
                return AltLabel + "\n" + RecordPayload1; ;
            }

            string returnTitle = "";

            // Slot 1 has no leading space but later slots do, so a title without slot 1 starts
            // with a space. With no counted slots the result is an empty string. Example: slots 1
            // and 3 give "[1] U:abc [3] T:x".
            if (RecordType1 != null && RecordPayload1 != null)
            {
                returnTitle = returnTitle + "[1] " + RecordType1 + ":" + RecordPayload1;
            }

            if (RecordType2 != null && RecordPayload2 != null)
            {
                returnTitle = returnTitle + " [2] " + RecordType2 + ":" + RecordPayload2;
            }

            if (RecordType3 != null && RecordPayload3 != null)
            {
                returnTitle = returnTitle + " [3] " + RecordType3 + ":" + RecordPayload3;
            }

            if (RecordType4 != null && RecordPayload4 != null)
            {
                returnTitle = returnTitle + " [4] " + RecordType4 + ":" + RecordPayload4;
            }

            if (RecordType5 != null && RecordPayload5 != null)
            {
                returnTitle = returnTitle + " [5] " + RecordType5 + ":" + RecordPayload5;
            }

            return returnTitle;


        }
    }
}
