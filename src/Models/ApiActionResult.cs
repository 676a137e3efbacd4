/*
 * Result of a licence server call; Exception can be set only inside this assembly, as DrmManager
 * does when a request throws.
 */
using System;

namespace com.evrivo.DRM.Models
{
    public class ApiActionResult
    {
        #region Public properties
        public bool Success { get; set; }
        public string Details { get; set; }
        public Exception Exception { get; internal set; }
        #endregion
    }
}
