// Stand-in for Plugin.FilePicker: the phone's file chooser; the file "picked" is named by the VALNERIO_PICKED_FILE setting.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.FilePicker
{
    public static partial class CrossFilePicker
    {
        static readonly Lazy<Abstractions.IFilePicker> _Current = new Lazy<Abstractions.IFilePicker>(() => new FilePickerImplementation());

        public static Abstractions.IFilePicker Current => _Current.Value;
    }

    public partial class FilePickerImplementation : Abstractions.IFilePicker
    {
        /// <summary>Returns the file the setting names, or null (the user dismissed the chooser) when it names none.</summary>
        public Task<Abstractions.FileData> PickFile(string[] allowedTypes = null)
        {
            // allowedTypes is ignored here, so a file of any type is returned, while the plugin
            // limits the chooser to those types.
            var path = Environment.GetEnvironmentVariable("VALNERIO_PICKED_FILE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return Task.FromResult<Abstractions.FileData>(null);
            }
            return Task.FromResult(new Abstractions.FileData(path, Path.GetFileName(path), () => File.OpenRead(path)));
        }
    }
}

namespace Plugin.FilePicker.Abstractions
{
    public partial interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    public partial class FileData
    {
        readonly Func<Stream> _StreamGetter;
        byte[] _DataArray;

        public FileData(string filePath, string fileName, Func<Stream> streamGetter)
        {
            FilePath = filePath;
            FileName = fileName;
            _StreamGetter = streamGetter;
        }

        public string FilePath { get; }

        public string FileName { get; }

        public Stream GetStream() => _StreamGetter();

        public byte[] DataArray
        {
            get
            {
                if (_DataArray == null)
                {
                    using var stream = GetStream();
                    using var memory = new MemoryStream();
                    stream.CopyTo(memory);
                    _DataArray = memory.ToArray();
                }
                return _DataArray;
            }
        }
    }
}
