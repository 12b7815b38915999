/*
 * Single shared instance that forwards GetLocalizedString to whatever ILocalization was passed to
 * Initialize. Initialize must run before the first lookup, because the forwarding call
 * dereferences the stored field directly; calling it again swaps the implementation for all later
 * lookups.
 */
using ValneRio.Core.NetStandard.Interfaces;

namespace ValneRio.Core.NetStandard.Services
{
    public class LocalizationService : ILocalization
    {
        private LocalizationService()
        {

        }

        public static LocalizationService Instance
        {
            get
            {
                return NestedSingleton.singleton;
            }
        }

        private ILocalization _LocalizationFactory;

        private ILocalization LocalizationFactory
        {
            get { return _LocalizationFactory; }
        }

        public void Initialize(ILocalization localization)
        {
            _LocalizationFactory = localization;
        }

        public string GetLocalizedString(string value)
        {
            return _LocalizationFactory.GetLocalizedString(value);
        }

        /// <summary>
        /// The explicit static constructor makes the instance be built on the first read of
        /// Instance rather than earlier.
        /// </summary>
        class NestedSingleton
        {
            static NestedSingleton()
            {
            }
            internal static readonly LocalizationService singleton = new LocalizationService();
        }

    }
}
