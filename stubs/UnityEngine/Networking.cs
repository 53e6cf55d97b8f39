// Stand-in of Unity's web requests (not Unity): sends each request for real with HttpClient.
// Setting: GAME_SERVER_URL (e.g. http://127.0.0.1:5080) replaces each URL's scheme, host and port.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        static readonly HttpClient client = new HttpClient();
        readonly string url;
        readonly string method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        /// <summary>
        /// The operation is done once the answer is in downloadHandler.text; a failed request leaves it empty, logs why and sets result and error.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            // When GAME_SERVER_URL is set, the request is redirected there, keeping only the path
            // and query; Unity sends to the URL as given.
            Uri uri = string.IsNullOrEmpty(server) ? new Uri(url) : new Uri(new Uri(server), new Uri(url).PathAndQuery);
            HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri);
            request.Content = new ByteArrayContent(uploadHandler?.data ?? new byte[0]);
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await client.SendAsync(request);
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                    error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    // The failure is logged and error is set to the exception's message, unlike
                    // Unity, which logs nothing and uses its own error text.
                    Debug.Log("UnityWebRequest to " + uri + " failed: " + e.Message);
                    result = Result.ConnectionError;
                    error = e.Message;
                }
                operation.done = true;
            });
            return operation;
        }
    }
}
