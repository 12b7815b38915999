// Stand-in for FFImageLoading (ImageService, TaskParameter, Work.ITransformation, Transformations): the fluent loads run their source and report errors; nothing is decoded or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Widget;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public partial class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public TaskParameter LoadCompiledResource(string resourceName) => new TaskParameter(resourceName, null);

        public TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream) => new TaskParameter(null, stream);
    }

    public partial class TaskParameter
    {
        readonly string _CompiledResource;
        readonly Func<CancellationToken, Task<Stream>> _Stream;
        readonly List<ITransformation> _Transformations = new List<ITransformation>();
        Action<Exception> _OnError;

        internal TaskParameter(string compiledResource, Func<CancellationToken, Task<Stream>> stream)
        {
            _CompiledResource = compiledResource;
            _Stream = stream;
        }

        public string CustomCacheKey { get; private set; }

        public TaskParameter CacheKey(string key)
        {
            CustomCacheKey = key;
            return this;
        }

        public TaskParameter Error(Action<Exception> action)
        {
            _OnError = action;
            return this;
        }

        public TaskParameter Transform(ITransformation transformation)
        {
            // Transformations are only collected here and never applied to any image.
            _Transformations.Add(transformation);
            return this;
        }

        public TaskParameter Transform(IEnumerable<ITransformation> transformations)
        {
            _Transformations.AddRange(transformations);
            return this;
        }

        // The source is read off the UI thread; a failure (an exception or no stream) is reported on the UI thread, as the library does.
        public void Into(ImageView imageView)
        {
            // A compiled resource has no stream in this stub, so Into returns at once: nothing
            // loads and no error is reported, while the library loads the named resource into the
            // view.
            if (_Stream == null)
            {
                return;
            }
            Task.Run(async () =>
            {
                Exception error = null;
                try
                {
                    var task = _Stream(CancellationToken.None);
                    using (var stream = task == null ? null : await task.ConfigureAwait(false))
                    {
                        if (stream == null)
                        {
                            error = new InvalidOperationException("Image stream is null: " + CustomCacheKey);
                        }
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
                if (error != null && _OnError != null)
                {
                    new Handler(Looper.MainLooper).Post(() => _OnError(error));
                }
            });
        }
    }
}

namespace FFImageLoading.Work
{
    public partial interface ITransformation
    {
    }
}

namespace FFImageLoading.Transformations
{
    public partial class TintTransformation : ITransformation
    {
        public string HexColor { get; set; }

        public bool EnableSolidColor { get; set; }
    }

    public partial class CircleTransformation : ITransformation
    {
        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }
    }
}
