using de.talnolio.Model;
using NLog;

namespace de.talnolio.Services
{
    /// <summary>
    /// The version of the 
    /// Excelsheet which is to 
    /// be loaded.
    /// </summary>
    public enum Excel_type
    {
        /// <summary>
        /// Members are numbered by position, so inserting one renumbers every member after it.
        /// </summary>
        URL_EXCEL,
        VCARD_EXCEL,
        TEXT_EXCEL,
        MIMETYPE_EXCEL,
        TEXT_TEMPLATE,
        MULTI_NDEF,
        MULTI_NDEF2,
        DNA_EXCEL,
        UNKNOWN
    }
}
