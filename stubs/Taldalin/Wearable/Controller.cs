// Stand-in for the Java class com.taldalin.wearable.Controller: a data controller that sends and receives through the WearableManager under its tag.
using Java.Interop.StandIn;

namespace Taldalin.Wearable
{
    [JavaClass("com/taldalin/wearable/Controller")]
    public abstract class Controller
    {
        protected Controller(string tag)
        {
            Tag = tag;
        }

        public string Tag { get; }

        internal WearableManager Manager { get; set; }

        /// <summary>Queues a message to the watch; false when the controller is not added to a connected manager.</summary>
        protected bool Send(params string[] fields)
        {
            var manager = Manager;
            return manager != null && manager.Enqueue(Tag, fields);
        }

        /// <summary>A message from the watch under this controller's tag (fields after the tag).</summary>
        internal abstract void OnReceive(string[] fields);
    }
}
