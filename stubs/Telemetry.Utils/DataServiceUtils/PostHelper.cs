// Stand-in for the maker's HTTP client helper: a real POST through HttpClient.
using System.Net.Http;

namespace Telemetry.Utils.DataServiceUtils.Client.Request
{
    public static class PostHelper
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// True with the reply's body on a success status; false on any failure.
        /// </summary>
        public static bool TryPostContentByHttp(string uri, HttpContent content, out string response_content)
        {
            response_content = null;

            try
            {
                using (var response = Client.PostAsync(uri, content).GetAwaiter().GetResult())
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return false;
                    }

                    response_content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool TryPostContentByHttp(string uri, HttpContent content) => TryPostContentByHttp(uri, content, out _);
    }
}
