// Stand-in for the NFC reader SDK's INfcApi: readers and tags are devices, simulated by
// SimulatedNfcApi.
using System;
using System.Collections.Generic;
using TALNOLIO_SDK_Common.Model;

namespace TALNOLIO_SDK_Common
{
    /// <summary>
    /// Lists readers, watches them for tags and writes to the tags on them.
    /// </summary>
    public interface INfcApi
    {
        delegate void NfcApiEventHandler(object sender, NfcApiEventArgs e);

        /// <summary>
        /// Raised from the SDK's own thread while a reader is monitored.
        /// </summary>
        event NfcApiEventHandler OnTagRead;
        event NfcApiEventHandler OnTagRemoved;
        event NfcApiEventHandler OnErrorWhileTagReading;
        event NfcApiEventHandler OnErrorWhileTagWriting;

        List<NfcDevice> GetReaders(bool ufrNanoOnline);
        void StartMonitoring(List<NfcDevice> devices);
        void StopMonitoring(List<NfcDevice> devices);

        /// <summary>
        /// Stores what was prepared on the tag; false when that fails.
        /// </summary>
        bool WriteTag(Tag tag);

        /// <summary>
        /// Makes the tag read-only for good; false when that fails.
        /// </summary>
        bool LockTag(Tag tag);

        public class NfcApiEventArgs : EventArgs
        {
            public NfcApiEventArgs(NfcDevice device, Tag tag)
            {
                Device = device;
                Tag = tag;
            }

            public NfcDevice Device { get; }
            public Tag Tag { get; }
        }
    }
}
