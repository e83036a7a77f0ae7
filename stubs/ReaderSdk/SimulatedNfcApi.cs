// Stand-in for the NFC reader SDK: each API lists one simulated reader. A tag lies on a reader
// while a file lies in the folder $NFC_TAGS_DIR/<reader short name>: the file's name is the tag's
// UID, its bytes are what the tag holds, an empty file is a blank tag and a read-only file a locked
// one. Without NFC_TAGS_DIR no tag ever lies on the readers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TALNOLIO_SDK_Common.Model;
using TALNOLIO_SDK_Common.Types;

namespace TALNOLIO_SDK_Common
{
    public abstract class SimulatedNfcApi : INfcApi
    {
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(100);

        private readonly NfcDevice reader;
        private readonly Dictionary<NfcDevice, CancellationTokenSource> monitors = new Dictionary<NfcDevice, CancellationTokenSource>();

        public event INfcApi.NfcApiEventHandler OnTagRead;
        public event INfcApi.NfcApiEventHandler OnTagRemoved;
        public event INfcApi.NfcApiEventHandler OnErrorWhileTagReading;
        public event INfcApi.NfcApiEventHandler OnErrorWhileTagWriting;

        protected SimulatedNfcApi(string readerName, ApiType apiType, string shortname)
        {
            reader = new NfcDevice(readerName, new ReaderType(apiType, shortname));
        }

        /// <summary>
        /// The tag as this API's readers report it.
        /// </summary>
        protected abstract Tag CreateTag();

        public List<NfcDevice> GetReaders(bool ufrNanoOnline)
        {
            return new List<NfcDevice> { reader };
        }

        public void StartMonitoring(List<NfcDevice> devices)
        {
            lock (monitors)
            {
                foreach (NfcDevice device in devices)
                {
                    if (!monitors.ContainsKey(device))
                    {
                        CancellationTokenSource stop = new CancellationTokenSource();
                        monitors[device] = stop;
                        new Thread(() => Monitor(device, stop.Token)) { IsBackground = true, Name = "NFC reader " + device.ReaderName() }.Start();
                    }
                }
            }
        }

        public void StopMonitoring(List<NfcDevice> devices)
        {
            lock (monitors)
            {
                foreach (NfcDevice device in devices)
                {
                    if (monitors.Remove(device, out CancellationTokenSource stop))
                    {
                        stop.Cancel();
                    }
                }
            }
        }

        /// <summary>
        /// Reports each file that appears in the reader's folder as a read tag, and each file that
        /// goes away as a removed one.
        /// </summary>
        private void Monitor(NfcDevice device, CancellationToken token)
        {
            HashSet<string> present = new HashSet<string>();
            while (!token.WaitHandle.WaitOne(PollInterval))
            {
                string folder = TagFolder(device);
                HashSet<string> current = new HashSet<string>(folder != null && Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0]);
                foreach (string file in current)
                {
                    if (present.Contains(file))
                    {
                        continue;
                    }
                    Tag tag = CreateTag();
                    tag.Device = device;
                    tag.File = file;
                    tag.UID = Path.GetFileName(file);
                    tag.Tag_Type = TagType.NCaltetec3;
                    try
                    {
                        tag.Payload = File.ReadAllBytes(file);
                        tag.IsLocked = IsReadOnly(file);
                    }
                    catch (IOException)
                    {
                        OnErrorWhileTagReading?.Invoke(this, new INfcApi.NfcApiEventArgs(device, tag));
                        continue;
                    }
                    OnTagRead?.Invoke(this, new INfcApi.NfcApiEventArgs(device, tag));
                }
                foreach (string file in present)
                {
                    if (!current.Contains(file))
                    {
                        Tag tag = CreateTag();
                        tag.UID = Path.GetFileName(file);
                        OnTagRemoved?.Invoke(this, new INfcApi.NfcApiEventArgs(device, tag));
                    }
                }
                present = current;
            }
        }

        /// <summary>
        /// Fails when the tag has left the reader, is locked, or the data exceed its user memory.
        /// </summary>
        public bool WriteTag(Tag tag)
        {
            try
            {
                byte[] data = tag.PreparedData();
                if (data != null && tag.File != null && File.Exists(tag.File) && !IsReadOnly(tag.File)
                    && data.Length <= tag.Tag_Type.UserDataSize)
                {
                    File.WriteAllBytes(tag.File, data);
                    tag.Payload = data;
                    return true;
                }
            }
            catch (IOException)
            {
            }
            OnErrorWhileTagWriting?.Invoke(this, new INfcApi.NfcApiEventArgs(tag.Device, tag));
            return false;
        }

        public bool LockTag(Tag tag)
        {
            if (tag.File == null || !File.Exists(tag.File))
            {
                return false;
            }
            File.SetAttributes(tag.File, File.GetAttributes(tag.File) | FileAttributes.ReadOnly);
            tag.IsLocked = true;
            return true;
        }

        /// <summary>
        /// A read-only file is a locked tag.
        /// </summary>
        private static bool IsReadOnly(string file)
        {
            return File.GetAttributes(file).HasFlag(FileAttributes.ReadOnly);
        }

        private static string TagFolder(NfcDevice device)
        {
            string root = Environment.GetEnvironmentVariable("NFC_TAGS_DIR");
            return string.IsNullOrEmpty(root) ? null : Path.Combine(root, device.ReaderType().Shortname);
        }
    }
}
