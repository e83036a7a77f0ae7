/*
 * Parses a list of key=value strings into a tag type, content, type and write flag. Each entry is
 * matched by its prefix, the prefix is removed, and the rest is stored unchanged. Later entries
 * overwrite earlier ones. Each unrecognised entry or bad tagtype value sets InvalidUrl and shows
 * its own message box, and parsing then continues.
 */
using System;
using System.Collections.Generic;
using de.talnolio.Services;
using Fluent;
using de.talnolio.Properties;


namespace de.talnolio.Model
{
    class URLHandlerParameter

    {
        /// <summary>
        /// Keeps the enum's default value when no valid tagtype entry is given.
        /// </summary>
        public BaseTag.TagType tagType { get; set; }
        public string content { get; set; }
        public string type { get; set; }
        private bool write = false;
        private bool invalid = false;

        public bool OpenWriteWindow
        {
            get { return write; }
            set { write = value; }
        }

        public bool InvalidUrl
        {
            get { return invalid; }
            set { invalid = value; }
        }

        private readonly string tagtypeParameter = "tagtype=";
        private readonly string contentParameter = "content=";
        private readonly string typeParameter = "type=";
        private readonly string writeParameter = "write=";


        public URLHandlerParameter(List<String> parameters)
        {
            foreach (var parameter in parameters)
            {
                if (parameter.StartsWith(tagtypeParameter))
                {
                    String tagtypeStr = parameter.Remove(0, tagtypeParameter.Length);

                    // Only "url", "text" and "mime" are accepted, compared case-sensitively, so
                    // "URL" is rejected and the tag type keeps its previous value.
                    if (tagtypeStr == "url")
                    {
                        this.tagType = BaseTag.TagType.URL;
                    }
                    else if (tagtypeStr == "text")
                    {
                        this.tagType = BaseTag.TagType.TEXT;
                    }
                    else if (tagtypeStr == "mime")
                    {
                        this.tagType = BaseTag.TagType.MIMETYPE;
                    }
                    else
                    {
                        InvalidUrl = true;
                        System.Windows.MessageBox.Show("Der angegebene tagtype " + tagtypeStr + " ist nicht korrekt", Properties.Resources.mainWindow_PathError, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    }
                }

                else if (parameter.StartsWith(contentParameter))
                {
                    // The value is kept exactly as given; no URL decoding happens here.
                    string content = parameter.Remove(0, contentParameter.Length);
                    this.content = content;
                }
                else if (parameter.StartsWith(typeParameter))
                {
                    String typeStr = parameter.Remove(0, typeParameter.Length);
                    this.type = typeStr;
                }


                else if (parameter.StartsWith(writeParameter))
                {
                    String writeStr = parameter.Remove(0, writeParameter.Length);
                    // Only exactly "1" sets the flag; "0", "true" or an empty value leave it
                    // unchanged.
                    if (writeStr == "1")
                    {
                        OpenWriteWindow = true;
                    }

                }
                else
                {
                    // An empty parameter list never reaches this branch, so it shows no message
                    // and InvalidUrl stays false.
                    InvalidUrl = true;
                    System.Windows.MessageBox.Show("Es wurden keine Parameter übergeben oder die Parameter sind nicht korrekt", Properties.Resources.mainWindow_PathError, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
            }

        }
    }
}
