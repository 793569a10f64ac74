// Stand-in for Unity's WWW (the engine is not rebuilt) that makes real transfers: file:// reads
// the file; http:// and https:// go through the HTTP proxy that the http_proxy setting names, and
// with none set they fail without connecting to the named host. An https server's certificate must
// chain to the system's roots or to a certificate in the file that SSL_CERT_FILE names, and name
// the host.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        volatile bool m_isDone;
        byte[] m_bytes = new byte[0];
        string m_error;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Fetch());
        }

        public string url { get; private set; }

        public bool isDone { get { return m_isDone; } }

        /// <summary>
        /// Null unless the transfer failed.
        /// </summary>
        public string error { get { return m_isDone ? m_error : null; } }

        public byte[] bytes { get { return m_isDone ? m_bytes : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public int size { get { return bytes.Length; } }

        public int bytesDownloaded { get { return bytes.Length; } }

        /// <summary>
        /// 0 until the transfer ends, then 1: the stand-in does not stream.
        /// </summary>
        public float progress { get { return m_isDone ? 1 : 0; } }

        void Fetch()
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    m_bytes = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring("file://".Length)));
                }
                else
                {
                    var proxy = Environment.GetEnvironmentVariable("http_proxy");
                    if (string.IsNullOrEmpty(proxy))
                        throw new InvalidOperationException("http_proxy is not set; no connection is made to " + url);
                    using (var handler = new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true, ServerCertificateCustomValidationCallback = Trusted })
                    using (var client = new HttpClient(handler))
                    using (var response = client.GetAsync(url).Result)
                    {
                        var body = response.Content.ReadAsByteArrayAsync().Result;
                        if (response.IsSuccessStatusCode)
                            m_bytes = body;
                        else
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception ex)
            {
                m_error = ex.GetBaseException().Message;
            }
            m_isDone = true;
        }

        static bool Trusted(HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors)
        {
            var file = Environment.GetEnvironmentVariable("SSL_CERT_FILE");
            if (errors == SslPolicyErrors.None)
                return true;
            if (errors != SslPolicyErrors.RemoteCertificateChainErrors || string.IsNullOrEmpty(file) || !File.Exists(file))
                return false;
            using (var custom = new X509Chain())
            {
                custom.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
                custom.ChainPolicy.CustomTrustStore.ImportFromPemFile(file);
                custom.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                return custom.Build(certificate);
            }
        }

        public void Dispose()
        {
        }
    }
}
