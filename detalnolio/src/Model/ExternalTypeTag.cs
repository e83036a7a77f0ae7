/*
 * Declares a BaseTag subtype that overrides the NDEF content size and title members for
 * external-type tags.
 */
using System;

namespace de.talnolio.Model
{
    class ExternalTypeTag : BaseTag
    {
        public override int ContentByteSizeNDEF()
        {
            throw new NotImplementedException();
        }

        public override string GetTitle()
        {
            throw new NotImplementedException();
        }
    }
}
