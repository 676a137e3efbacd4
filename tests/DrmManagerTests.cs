/*
 * Tests the DRM manager from the outside by pointing the shared static DrmServeurUrl at a local
 * HttpListener or at a closed port and checking the ApiActionResult that comes back. The local
 * server replies with a refusing ApiActionResult whose Details is the request's path and query, so
 * the tests can compare the exact URL the manager built.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using com.evrivo.DRM.Models;
using Newtonsoft.Json;
using Xunit;

namespace com.evrivo.DRM.Tests
{
    public class DrmManagerTests
    {
        #region Private members
        private static readonly IDrmManager Manager = DrmManagerFactory.DrmManager;
        #endregion

        #region Tests
        [Fact]
        public void GetProgramIdJoinsNameAndStableComputerId()
        {
            var computerId = Manager.ComputerId;

            Assert.False(string.IsNullOrEmpty(computerId));
            // A second read through the factory must give the same id, so the id is expected to
            // stay stable.
            Assert.Equal(computerId, DrmManagerFactory.DrmManager.ComputerId);
            Assert.Equal("Editor_" + computerId, Manager.GetProgramId("Editor"));
        }

        /// <summary>
        /// Both a bare base URL and one ending in "/" must lead to the same request path.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("/")]
        public async Task IsAccessAuthorizedAsksCheckWithProgramId(string urlEnd)
        {
            var result = await AgainstRefusingServer(urlEnd, () => Manager.IsAccessAuthorized("Editor"));

            Assert.False(result.Success);
            Assert.Equal("/Licence/Check?computerId=" + Manager.GetProgramId("Editor"), result.Details);
        }

        [Fact]
        public async Task RegisterComputerSendsProgramIdAndEscapedKey()
        {
            var result = await AgainstRefusingServer("", () => Manager.RegisterComputer("Editor", "KEY 1&2"));

            Assert.False(result.Success);
            // The key's space becomes %20 and its & becomes %26, so the key cannot split into an
            // extra query parameter.
            Assert.Equal("/Licence/Register?computerId=" + Manager.GetProgramId("Editor") + "&licenceKey=KEY%201%262", result.Details);
        }

        [Fact]
        public async Task UnreachableServerGivesFailedResultWithException()
        {
            // Port 1 on loopback is expected to have no listener, so the connection fails and the
            // manager must wrap the exception instead of throwing.
            DrmManagerFactory.DrmServeurUrl = "http://127.0.0.1:1";

            var result = await Manager.IsAccessAuthorized("Editor");

            Assert.False(result.Success);
            Assert.Equal("Activation impossible, veuillez verifier votre connection internet.", result.Details);
            Assert.NotNull(result.Exception);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Points DrmServeurUrl at a listener on 127.0.0.1 that refuses the one request it gets,
        /// with the request's path and query as Details.
        /// </summary>
        private static async Task<ApiActionResult> AgainstRefusingServer(string urlEnd, Func<Task<ApiActionResult>> call)
        {
            // Port 0 lets the OS pick a free port; the probe is stopped so HttpListener can bind
            // that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            try
            {
                // Refuse starts waiting before the call, so the request finds the listener ready;
                // awaiting it afterwards makes sure the reply was written before the listener
                // closes.
                var served = Refuse(listener);
                DrmManagerFactory.DrmServeurUrl = url + urlEnd;
                var result = await call();
                await served;
                return result;
            }
            finally
            {
                listener.Close();
            }
        }

        private static async Task Refuse(HttpListener listener)
        {
            var context = await listener.GetContextAsync();
            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new ApiActionResult { Success = false, Details = context.Request.RawUrl }));
            await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
            // Closing the response ends the body, which lets the client's read finish.
            context.Response.Close();
        }
        #endregion
    }
}
