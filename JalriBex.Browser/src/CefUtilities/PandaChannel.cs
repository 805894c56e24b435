using System.IO;
using System.Text;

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
            channel = new MemoryStream(4096);
            reader = new StreamReader(channel, Encoding.UTF8);
        }

        ~PandaChannel()
        {
            reader.Close();
        }
    }
}
