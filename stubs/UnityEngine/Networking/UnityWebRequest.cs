// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): an HTTP GET through .NET's HttpClient. The response is
// handed to the download handler and the operation completes on the engine's loop (Host.Post); a failure to reach the
// server (or undecodable data) sets isNetworkError, an HTTP error status sets isHttpError; error says which.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private static readonly HttpClient Http = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        internal UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        // Lets go of the download handler and the data it holds; a texture taken from it stays usable.
        public void Dispose()
        {
            downloadHandler = null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                byte[] data = new byte[0];
                string failure = null;
                bool networkError = false;
                bool httpError = false;
                try
                {
                    using (HttpResponseMessage response = await Http.GetAsync(url))
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            httpError = true;
                            failure = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception ex)
                {
                    networkError = true;
                    failure = ex.Message;
                }
                Host.Post(() =>
                {
                    string handlerError = downloadHandler.ReceiveData(data, !networkError && !httpError);
                    if (failure == null && handlerError != null)
                    {
                        networkError = true;
                        failure = handlerError;
                    }
                    isNetworkError = networkError;
                    isHttpError = httpError;
                    error = failure;
                    operation.Complete();
                });
            });
            return operation;
        }
    }
}
