/*
 * Holds the licence server URL and one lazily created DrmManager that all callers share through
 * IDrmManager. The URL is read on every request, so changing it also affects the existing
 * instance.
 */
namespace com.evrivo.DRM
{
    public static class DrmManagerFactory
    {
        #region Public properties
        public static string DrmServeurUrl { get; set; }
        #endregion

        #region private members
        private static IDrmManager _drmManager;
        #endregion

        #region Public methods
        public static IDrmManager DrmManager
        {
            get
            {
                if (_drmManager == null)
                {
                    _drmManager = new DrmManager();
                }

                return _drmManager;
            }
        }
        #endregion
    }
}
