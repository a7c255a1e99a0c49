// Stand-in for the Unity engine: WWW and WWWForm, doing real HTTP with HttpClient on a background task
// (GET, form POST, raw POST with headers); `yield return www` waits in a coroutine until the answer is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// WWWForm keeps only string fields, unlike Unity's, which also takes int fields and binary
    /// data; WWW sends each request on a thread-pool task through one shared HttpClient and offers
    /// only keepWaiting, error, bytes and text, where Unity's also has isDone, progress and
    /// Dispose.
    /// </summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_Client = new HttpClient();

        volatile bool m_IsDone;
        string m_Error;
        byte[] m_Bytes;

        public WWW(string url)
        {
            Start(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, WWWForm form)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Content = new FormUrlEncodedContent(form.fields);
            Start(request);
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    // Content-Type, Content-Encoding etc. belong to the body's headers in HttpClient.
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            Start(request);
        }

        public override bool keepWaiting { get { return !m_IsDone; } }

        /// <summary>null on success; the failure message, or "code reason" for a non-2xx answer.</summary>
        public string error { get { return m_IsDone ? m_Error : null; } }

        public byte[] bytes { get { return m_IsDone && m_Bytes != null ? m_Bytes : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        void Start(HttpRequestMessage request)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await s_Client.SendAsync(request))
                    {
                        m_Bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    m_Error = e.Message;
                }
                finally
                {
                    request.Dispose();
                    m_IsDone = true;
                }
            });
        }
    }
}
