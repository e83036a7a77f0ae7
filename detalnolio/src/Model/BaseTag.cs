using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;

namespace de.talnolio.Model
{
    public abstract class BaseTag: IDataErrorInfo
    {
        public enum TagType { TEXT, URL, VCARD, BYTE, GENERIC, MIMETYPE, MULTI_NDEF, DNA }

        public static int NDEF_OVERHEAD = 3; // this is always the needed insert size for the tlv block, it can be larger for reading TAgs



        /// <summary>
        /// Every new tag starts unwritten, with no update or write time and a zero write count.
        /// tagType is left for subclasses to set.
        /// </summary>
        public BaseTag()
        {
            created = DateTime.Now;
            updated = null;
            timesWritten = 0;
            lastWritten = null;
        }



        public DateTime created { get; set; }
        public DateTime? updated { get; set; }
        public DateTime? lastWritten { get; set; }
        public int timesWritten { get; set; }
        public string AltLabel {get;  set;}

        




        //Exposed properties
        public abstract string GetTitle();
        public abstract int ContentByteSizeNDEF();

        public string title
        {
            get
            {
                return GetTitle();
            }
        }

        /// <summary>
        /// Recomputed on every read from the content size alone, without the TLV overhead.
        /// </summary>
        public string sizeNDEF
        {
            get
            {
                return ContentByteSizeNDEF() + " Byte";
            }
        }

        public string suitableTags
        {
            get
            {
                return GetSuitableTags();
            }
        }


        //Xml usable properties
        [XmlIgnore]
        public TagType tagType { get; set; }


        #region "ValidationInterface 
        public string Error { get => string.Empty; }

        public string this[string columnName] {
            get {
                if (string.IsNullOrEmpty(columnName)) throw new ArgumentException("Property may not be null or empty", columnName);

                string result = string.Empty;
                // columnName must name a public property of the runtime type. Only the first
                // failed validation message is returned, and an empty string means the value is
                // valid.
                object value = GetType().GetProperty(columnName).GetValue(this);
                List<System.ComponentModel.DataAnnotations.ValidationResult> resultsContent = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
                ValidationContext contextContent = new ValidationContext(this,serviceProvider: null, items : null)
                {
                    MemberName = columnName
                };
                bool isValidContent = Validator.TryValidateProperty(value,
                    contextContent, resultsContent);
                if (!isValidContent)
                {
                    System.ComponentModel.DataAnnotations.ValidationResult validationResult = resultsContent.First();
                    result = validationResult.ErrorMessage;
                }
                return result;
            }
        }
        #endregion

        /// <summary>
        /// This function returns the needed size for this object when used within an ndefrecord
        /// </summary>
        /// <returns></returns>
        public int ContentSizeNDEFTLV()
        {
            int subsize = ContentByteSizeNDEF();
            // Sizes above 254 need 5 bytes of TLV framing instead of 3, e.g. a size of 254 gives
            // 257 but 255 gives 260.
            if (subsize > 254)
            {
                return subsize + 5;
            }
            else
                return subsize + NDEF_OVERHEAD;
        }


        /// <summary>
        /// returns a basic comparable string that contains comma-separated types of tags in which this object can fit
        /// </summary>
        /// <returns>the comparable string</returns>
        public string GetSuitableTags()
        {
            string result = "";
            // The ranges are contiguous and each upper bound is inclusive: a size of 45 still
            // lists Ultralight, while 46 starts at NTAG213.
            int cs = ContentByteSizeNDEF();
            //Ultralight is blank with approx 49 Bytes
            //NT213 is blank with approx 144 Bytes
            if (cs <= 45)
            {
                result = "Ultralight, NTAG213, NTAG215, NTAG216";
            }

            if (45 < cs && cs <= 141)
            {
                result = "NTAG213, NTAG215, NTAG216";
            }

            if (141 < cs & cs <= 480)
            {
                result = "NTAG215, NTAG216";
            }

            if (480 < cs & cs <= 888)
            {
                result = "NTAG216";
            }

            // Content above 888 bytes matches no range and returns an empty string.
            return result;
        }

        /// <summary>
        /// A copy with the same values. Editing a tag gives its fields new values and changes no
        /// object they refer to, so the copy and the original change apart.
        /// </summary>
        public BaseTag Copy()
        {
            return (BaseTag)MemberwiseClone();
        }

        public DateTime GetSortableWrittenTime()
        {
            // Never-written tags take the current time, so they sort as the most recent.
            DateTime result = DateTime.Now;
            if(this.lastWritten != null)
            {
                result = this.lastWritten.GetValueOrDefault();
            }
            return result;
        }
    }
}
