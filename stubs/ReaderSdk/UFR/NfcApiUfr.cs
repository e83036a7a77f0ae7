// Stand-in for the NFC reader SDK's uFR API: one simulated uFR reader.
using System.Collections.Generic;
using TALNOLIO_SDK_Common;
using TALNOLIO_SDK_Common.Model;
using TALNOLIO_SDK_Common.Types;
using TALNOLIO_SDK_UFR.Model;

namespace TALNOLIO_SDK_UFR
{
    public class NfcApiUfr : SimulatedNfcApi
    {
        public NfcApiUfr() : base("Simulierter uFR-Leser", ApiType.UFR, "ufr")
        {
        }

        public List<NfcDevice> GetAllReaders()
        {
            return GetReaders(false);
        }

        protected override Tag CreateTag()
        {
            return new TagUfr();
        }
    }
}
