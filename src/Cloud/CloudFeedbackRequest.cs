using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Cloud
{
    /// <summary>
    /// Posts a player's feedback as JSON to the feedback service. The service's address is a
    /// setting: the environment variable FEEDBACK_URL. With none set, the request fails.
    /// </summary>
    public class CloudFeedbackRequest
    {
        private const string UrlSetting = "FEEDBACK_URL";

        private static readonly HttpClient _client = new HttpClient();

        public FeedbackInfo data;

        /// <summary>
        /// Calls back once: onSuccess with the response body, or onFail with the reason. Both run
        /// on the main thread, a frame or more after this call.
        /// </summary>
        public void sendRequest(Action<string> onSuccess, Action<string> onFail)
        {
            var url = Environment.GetEnvironmentVariable(UrlSetting);
            var json = JsonConvert.SerializeObject(data);
            CloudController.Run(waitForPost(url, json, onSuccess, onFail));
        }

        private static IEnumerator waitForPost(string url, string json, Action<string> onSuccess, Action<string> onFail)
        {
            if (string.IsNullOrEmpty(url))
            {
                yield return null;
                call(onFail, "No feedback service: " + UrlSetting + " is not set");
                yield break;
            }
            // The post runs off the main thread; this coroutine only polls it each frame.
            var post = Task.Run(() => postAsync(url, json));
            while (!post.IsCompleted)
            {
                yield return null;
            }
            if (post.IsFaulted)
            {
                call(onFail, post.Exception.GetBaseException().Message);
            }
            else
            {
                call(onSuccess, post.Result);
            }
        }

        private static async Task<string> postAsync(string url, string json)
        {
            using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
            using (var response = await _client.PostAsync(url, content))
            {
                var body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException("HTTP " + (int)response.StatusCode + ": " + body);
                }
                return body;
            }
        }

        private static void call(Action<string> callback, string value)
        {
            if (callback != null)
            {
                callback(value);
            }
        }

        public class FeedbackInfo
        {
            public string Email;
            public string Feedback;
            public int Rating;
            public string OS;
            public string OSVersion;
            public string Device;
            public string DeviceVersion;
            public long TimeStamp;
            public string PackageName;
            public string ProjectName;
            public string Country;
        }
    }
}
