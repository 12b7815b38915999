/*
 * Keeps process-wide session state: the user id, the current registration and the brand data,
 * shared through a lazily created singleton.
 */
namespace ValneRio.Core.NetStandard.Services
{
    using ValneRio.Core.NetStandard.Models;
    public class ContextService
    {
        // technical user configuration
        public string UserId = "1";

        private ContextService()
        {
        }
        /// <summary>
        /// The nested class's static field is created the first time Instance is read.
        /// </summary>
        private class NestedSingleton
        {
            internal static readonly ContextService singleton = new ContextService();
        }

        public static ContextService Instance { get => NestedSingleton.singleton; }
        public Registration Registration { get; set; }
        public BrandData BrandData { get; set; }

        /// <summary>
        /// Only Registration is cleared. BrandData and UserId keep their values.
        /// </summary>
        internal void Clean()
        {
            this.Registration = null;
        }
    }
}
