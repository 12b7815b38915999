// Stand-in for Android.Content.Res.AssetManager: files of the app's Assets folder in its output folder.
using System.IO;
using System.Linq;

namespace Android.Content.Res
{
    public partial class AssetManager : Java.Lang.Object
    {
        readonly string _Root;

        internal AssetManager(string root)
        {
            _Root = root;
        }

        internal string PathOf(string fileName) => Path.Combine(_Root, fileName);

        public Stream Open(string fileName)
        {
            return File.OpenRead(PathOf(fileName));
        }

        public string[] List(string path)
        {
            var dir = PathOf(path);
            return Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).ToArray() : new string[0];
        }
    }
}
