// Stand-in for the NFC reader SDK's PC/SC API: one simulated PC/SC reader.
using TALNOLIO_SDK_Common;
using TALNOLIO_SDK_Common.Model;
using TALNOLIO_SDK_Common.Types;
using TALNOLIO_SDK_PCSC.Model;

namespace TALNOLIO_SDK_PCSC
{
    public class NfcApiPcsc : SimulatedNfcApi
    {
        public NfcApiPcsc() : base("Simulierter PC/SC-Leser", ApiType.PCSC, "pcsc")
        {
        }

        protected override Tag CreateTag()
        {
            return new TagPcsc();
        }
    }
}
