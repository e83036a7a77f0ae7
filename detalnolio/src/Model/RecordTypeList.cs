using System;
using System.Collections.Generic;

namespace de.talnolio.Model
{
    /// <summary>
    /// Known record types. The name is the record type string, e.g. "U"; the description is display
    /// text.
    /// </summary>
    public class RecordTypeList
    {
        /// <summary>
        /// Returns a list of known record types.
        /// </summary>
        /// <returns>A List of RecordType</returns>
        public static List<RecordType> GetTypes()
        {

            var recordTypes = new List<RecordType>();

            // "U" is the NFC well-known type for URI records.
            recordTypes.Add(new RecordType("U", "URI"));
            recordTypes.Add(new RecordType("android.com:pkg", "android.com:pkg"));

            return recordTypes;
        }
    }

    public class RecordType
    {
        public string name { get; set; }
        public string description { get; set; }

        /// <summary>
        /// Create a RecordType
        /// </summary>
        /// <param name="name">Short URI or Record Type</param>
        /// <param name="description">Description of record type</param>
        public RecordType(string name, string description)
        {
            this.name = name;
            this.description = description;
        }
    }
}
