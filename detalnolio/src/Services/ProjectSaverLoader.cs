/*
 * Persists an NFCProject as XML with XmlSerializer and reads it back. Neither method throws:
 * errors are logged and reported as false from saveProject or null from loadProject, and a null
 * path skips the file work entirely.
 */
using de.talnolio.Model;
using NLog;
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace de.talnolio.Services
{
    [Obfuscation(Exclude = false, Feature = "constants")]
    class ProjectSaverLoader
    {

        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        public static bool saveProject(string filepath, NFCProject project)
        {
            LOG.Debug("Saving project to {0}", filepath);
            if (filepath != null)
            {
                try
                {
                    XmlSerializer xsSubmit = new XmlSerializer(typeof(NFCProject));
                    // File.Create truncates an existing file, so a save overwrites the previous
                    // project at that path.
                    using (var sww = File.Create(filepath))
                    {
                        xsSubmit.Serialize(sww, project);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    LOG.Error(e);
                }
            }

            return false;
        }

        /// <summary>
        /// A null result means a null path, a missing or unreadable file, or XML that does not
        /// deserialize to NFCProject; callers must check it.
        /// </summary>
        public static NFCProject loadProject(string filepath)
        {
            LOG.Debug("Loading project to {0}", filepath);
            if (filepath != null)
            {
                try
                {
                    NFCProject project;
                    XmlSerializer deserializer = new XmlSerializer(typeof(NFCProject));
                    using (Stream reader = File.OpenRead(filepath))
                    {
                        project = (NFCProject)deserializer.Deserialize(reader);
                    }
                    return project;
                }
                catch (Exception e)
                {
                    LOG.Error(e);
                    return null;
                }
            }

            return null;
        }
    }
}
