// Stand-in for the NFC reader SDK's NfcDevice: a simulated reader.
using TALNOLIO_SDK_Common.Types;

namespace TALNOLIO_SDK_Common.Model
{
    public class NfcDevice
    {
        private readonly string name;
        private readonly ReaderType type;

        internal NfcDevice(string name, ReaderType type)
        {
            this.name = name;
            this.type = type;
        }

        public string ReaderName()
        {
            return name;
        }

        public ReaderType ReaderType()
        {
            return type;
        }
    }
}
