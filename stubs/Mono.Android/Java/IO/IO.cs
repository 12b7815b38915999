// Stand-in for Java.IO's exceptions the platform stand-ins throw.
namespace Java.IO
{
    public partial class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public partial class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }
}
