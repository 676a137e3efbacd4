/*
 * Builds a machine id, prefixes it with a program name and sends it to a licence server's Check or
 * Register endpoint. ComputerId is computed once and cached, so every program id on a machine
 * shares the same suffix. GetUrl reads DrmManagerFactory.DrmServeurUrl on each call, so the URL
 * must be set before either async method runs. Exceptions from sending a request come back as a
 * failed ApiActionResult instead of being thrown.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using com.evrivo.DRM.Models;
using Com.Evrivo.Lib.WebUtils;
using DeviceId;


namespace com.evrivo.DRM
{
    internal partial class DrmManager : IDrmManager
    {
        #region Private members
        private string _computerId;
        #endregion

        #region Public properties
        /// <summary>
        /// Computed on first read from the machine name and MAC address; later reads return the same id.
        /// </summary>
        public string ComputerId
        {
            get
            {
                if (_computerId == null)
                {
                    _computerId = new DeviceIdBuilder().AddMachineName().AddMacAddress().ToString();
                }

                return _computerId;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// For ProgramName "Editor" this yields "Editor_" followed by ComputerId; the server
        /// receives it as the computerId parameter.
        /// </summary>
        public string GetProgramId(string ProgramName)
        {
            return ($"{ProgramName}_{ComputerId}");
        }
        private string GetUrl(string action)
        {
            return DrmManagerFactory.DrmServeurUrl + (DrmManagerFactory.DrmServeurUrl.EndsWith("/") ? "" : "/") + "Licence/" + action;
        }

        public async Task<ApiActionResult> IsAccessAuthorized(string ProgramName)
        {
            var request = new WebServiceRequestSender<ApiActionResult>(GetUrl("Check"), HttpMethod.Get, new Dictionary<string, object>
            {
                ["computerId"] = GetProgramId(ProgramName)
            });
            // Any exception while sending becomes Success false with the exception attached, so
            // callers check Success rather than catching.
            try
            {
                return await request.SendRequest();
            }
            catch (System.Exception exp)
            {
                return new ApiActionResult()
                {
                    Success = false,
                    Details = "Activation impossible, veuillez verifier votre connection internet.",
                    Exception = exp
                };
            }
        }
        /// <summary>
        /// Sends the same program id as the Check call, together with the licence key, so the
        /// server can tie that key to this machine and program.
        /// </summary>
        public async Task<ApiActionResult> RegisterComputer(string ProgramName, string licenceKey)
        {
            var request = new WebServiceRequestSender<ApiActionResult>(GetUrl("Register"), HttpMethod.Get, new Dictionary<string, object>
            {
                ["computerId"] = GetProgramId(ProgramName),
                ["licenceKey"] = licenceKey
            });

            try
            {
                return await request.SendRequest();
            }
            catch (System.Exception exp)
            {
                return new ApiActionResult()
                {
                    Success = false,
                    Details = "Activation impossible, veuillez verifier votre connection internet.",
                    Exception = exp
                };
            }
        }
        #endregion
    }
}
