/*
 * Pairs an in-memory stream with a UTF-8 reader over that same stream, so a request client can
 * write a response body into the stream and the caller can read it back as text.
 */
using System.IO;
using System.Text;
using JalriBex.Consts;

namespace JalriBex.Browser.CefUtilities
{
    sealed class PandaChannel
    {
        public MemoryStream channel
        {
            get;
            private set;
        }

        public StreamReader reader
        {
            get;
            private set;
        }

        public PandaChannel()
        {
            channel = new MemoryStream(Misc.READ_BUFFER_SIZE);
            reader = new StreamReader(channel, Encoding.UTF8);
        }

        ~PandaChannel()
        {
            reader.Close();
        }
    }
}
