using System.Collections.Generic;

namespace de.talnolio.Model
{
    /// <summary>
    /// Fixed catalogue of mime types offered for mime-typed tags. Each call builds a new list, so
    /// one caller's changes never reach another.
    /// </summary>
    public class MimeTypeList
    {
        /// <summary>
        /// Returns a list of known mime types.
        /// </summary>
        /// <returns>A List of MimeType</returns>
        public static List<MimeType> GetMimeTypes()
        {

            var recordTypes = new List<MimeType>();

            recordTypes.Add(new MimeType("text/plain", "Einfacher Test", false));
            recordTypes.Add(new MimeType("text/html", "HTML Test", false));
            recordTypes.Add(new MimeType("application/twitter", "twitter", false));
            recordTypes.Add(new MimeType("application/json", "JSON", false));
            recordTypes.Add(new MimeType("application/xml", "xml file", false));
            // From here on isByte is true: these types take their content as hex bytes rather than
            // text.
            recordTypes.Add(new MimeType("image/jpeg", "jpeg", true));
            recordTypes.Add(new MimeType("image/png", "png", true));
            recordTypes.Add(new MimeType("video/mp4", "video mp4", true));
            recordTypes.Add(new MimeType("video/mpeg", "video mpeg", true));
            recordTypes.Add(new MimeType("video/quicktime", "video quicktime", true));
            return recordTypes;
        }
    }

    /// <summary>
    /// One selectable mime type: the type string, a display description and whether its content is
    /// hex.
    /// </summary>
    public class MimeType
    {
        public string name { get; set; }
        public string description { get; set; }
        public bool isByte { get; set; }

        /// <summary>
        /// Create a MimeType
        /// </summary>
        /// <param name="name">Mime type name</param>
        /// <param name="description">Description of mime type</param>
        /// <param name="isByte">Whether the content is given as hex bytes</param>
        public MimeType(string name, string description, bool isByte)
        {
            this.name = name;
            this.description = description;
            this.isByte = isByte;
        }
    }
}
