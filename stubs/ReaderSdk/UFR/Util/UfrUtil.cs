// Stand-in for the NFC reader SDK's UfrUtil: the key change of a DNA tag on a simulated uFR reader.
// A tag's master key is kept in $NFC_TAGS_DIR/ufr/.keys/<UID>; a tag without one has the factory
// key of 32 zeros.
using System;
using System.IO;
using System.Linq;
using TALNOLIO_SDK_Common.Model;

namespace TALNOLIO_SDK_UFR.Util
{
    public class UfrUtil
    {
        private const string FactoryKey = "00000000000000000000000000000000";

        /// <summary>
        /// Changes the tag's master key to the new one. Each of the four keys must be 32 hex digits
        /// and the current master key must be the tag's; otherwise nothing changes and false is
        /// returned.
        /// </summary>
        public bool ChangeDnaKeys(Tag tag, string currentMasterKey, string newMasterKey, string sdmMetaKey, string sdmFileKey)
        {
            string[] keys = { currentMasterKey, newMasterKey, sdmMetaKey, sdmFileKey };
            if (tag.File == null || !File.Exists(tag.File) || !keys.All(IsKey))
            {
                return false;
            }
            string keyFile = Path.Combine(Path.GetDirectoryName(tag.File), ".keys", tag.UID);
            string masterKey = File.Exists(keyFile) ? File.ReadAllText(keyFile).Trim() : FactoryKey;
            if (!masterKey.Equals(currentMasterKey, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(keyFile));
            File.WriteAllText(keyFile, newMasterKey);
            return true;
        }

        private static bool IsKey(string key)
        {
            return key != null && key.Length == 32 && key.All(Uri.IsHexDigit);
        }
    }
}
