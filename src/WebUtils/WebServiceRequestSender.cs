using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Com.Evrivo.Lib.WebUtils
{
    public class WebServiceRequestSender<T> where T : class
    {
        #region Private members
        private static readonly HttpClient _client = new HttpClient();
        private readonly string _url;
        private readonly HttpMethod _method;
        private readonly Dictionary<string, object> _parameters;
        #endregion

        #region Constructor
        public WebServiceRequestSender(string url, HttpMethod method, Dictionary<string, object> parameters)
        {
            _url = url;
            _method = method;
            _parameters = parameters;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Sends the parameters, URL-escaped, in the query string and reads the JSON reply into T;
        /// throws on a failed connection, a status that is not a success, or a body that is not T's JSON.
        /// </summary>
        public async Task<T> SendRequest()
        {
            var query = string.Join("&", _parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value))));
            using (var response = await _client.SendAsync(new HttpRequestMessage(_method, _url + "?" + query)))
            {
                response.EnsureSuccessStatusCode();
                var body = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<T>(body) ?? throw new JsonSerializationException("Empty reply from " + _url);
            }
        }
        #endregion
    }
}
