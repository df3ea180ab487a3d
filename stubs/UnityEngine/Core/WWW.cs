// Stand-in for UnityEngine.WWW (Unity engine): only the members this project calls. A real HTTP
// GET of the URL (HttpClient) starts when the WWW is made; error is set if it fails.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();
        private readonly Task<string[]> m_Request;   // { text, error }

        public WWW(string url)
        {
            m_Request = Get(url);
        }

        private static async Task<string[]> Get(string url)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.GetAsync(url).ConfigureAwait(false))
                {
                    string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    return new[] { text, error };
                }
            }
            catch (Exception e)
            {
                return new[] { "", e.Message };
            }
        }

        public bool isDone
        {
            get { return m_Request.IsCompleted; }
        }

        public string text
        {
            get { return isDone ? m_Request.Result[0] : ""; }
        }

        public string error
        {
            get { return isDone ? m_Request.Result[1] : null; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        // Nothing to release: the response is disposed once it has been read.
        public void Dispose()
        {
        }
    }
}
