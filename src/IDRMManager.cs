/*
 * Public contract for the licence client; callers reach it through DrmManagerFactory.DrmManager
 * because the implementing class is internal. Failures are reported through
 * ApiActionResult.Success.
 */
using System.Threading.Tasks;
using com.evrivo.DRM.Models;

namespace com.evrivo.DRM
{
    public interface IDrmManager
    {
        #region Public properties
        string ComputerId { get; }
        #endregion

        #region Methods
        string GetProgramId(string ProgramName);
        Task<ApiActionResult> IsAccessAuthorized(string ProgramName);
        Task<ApiActionResult> RegisterComputer(string ProgramName, string licenceKey);
        #endregion
    }
}
