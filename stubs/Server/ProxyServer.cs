/*
 * Stand-in for the servers that are not rebuilt: the resource server, the channels' login servers
 * and the game servers, in one program on loopback. It is reached as the HTTP proxy that
 * http_proxy names, so every address the code names lands here, and it answers by path whatever
 * the host and whether it is asked over http or, through CONNECT, over https. For https it shows a
 * certificate for the host, issued by a certificate authority of its own that it makes on its first
 * start and keeps beside the program (CertificateFile, which clients trust through SSL_CERT_FILE):
 * - a login page (LJLogin.aspx, UCGame.aspx, ...) replies in the form GameServerStatus reads: an
 *   Error for a missing or empty account, or for a LeTV sign that is not md5(uid + secret);
 *   otherwise the account as NickName, a fresh LoginTakon that it remembers, and the Version,
 *   Notice and game servers of data/login.xml;
 * - a request to the host and port of a game server in data/login.xml answers "ok" for a token it
 *   issued when the client's version is the one that server expects, "versioncheckfail" when the
 *   version differs, and a short error otherwise;
 * - anything else is a file of the data folder, or 404.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

public class ProxyServer
{
    /// <summary>
    /// The parameter that carries the account, by login page.
    /// </summary>
    static readonly Dictionary<string, string> s_accountParameters = new Dictionary<string, string>
    {
        { "LJLogin.aspx", "username" },
        { "UCGame.aspx", "uid" },
        { "BaiduGame.aspx", "uid" },
        { "FenteVan.aspx", "accessToken" },
        { "TencentGame.aspx", "openid" },
        { "LeTVGame.aspx", "uid" },
        { "LovePlayGame.aspx", "authCode" },
        { "QiHu360Game.aspx", "accessToken" },
        { "AnySdkGame.aspx", "uid" },
    };

    /// <summary>
    /// The secret LeTVGameLoader signs the uid with.
    /// </summary>
    const string LeTVSecret = "YOUR_SIGN_SECRET";

    /// <summary>
    /// The certificate authority's certificate, which clients are to trust, and its key.
    /// </summary>
    public static readonly string CertificateFile = Path.Combine(AppContext.BaseDirectory, "ca.crt");
    static readonly string s_keyFile = Path.Combine(AppContext.BaseDirectory, "ca.key");
    static X509Certificate2 s_authority;
    static readonly Dictionary<string, X509Certificate2> s_certificates = new Dictionary<string, X509Certificate2>();

    readonly TcpListener m_listener;
    readonly string m_dataFolder;
    readonly XElement m_login;
    readonly HashSet<string> m_tokens = new HashSet<string>();

    public ProxyServer(int port, string dataFolder)
    {
        m_dataFolder = Path.GetFullPath(dataFolder);
        m_login = XElement.Load(Path.Combine(m_dataFolder, "login.xml"));
        m_listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

    public void Start()
    {
        lock (s_certificates)
            s_authority = s_authority ?? Authority();
        m_listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                var client = await m_listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        });
    }

    public void Stop()
    {
        m_listener.Stop();
    }

    void Serve(TcpClient client)
    {
        using (client)
        {
            Stream stream = client.GetStream();
            var head = ReadHead(stream);
            var lines = head.Split("\r\n");
            var target = lines[0].Split(' ')[1];
            var scheme = "http://";
            if (lines[0].StartsWith("CONNECT "))
            {
                var established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection Established\r\n\r\n");
                stream.Write(established, 0, established.Length);
                var tls = new SslStream(stream);
                tls.AuthenticateAsServer(CertificateFor(target.Substring(0, target.LastIndexOf(':'))));
                stream = tls;
                lines = ReadHead(stream).Split("\r\n");
                target = lines[0].Split(' ')[1];
                scheme = "https://";
            }
            if (target.StartsWith("/"))
            {
                var host = lines.First(l => l.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)).Substring(5).Trim();
                target = scheme + host + target;
            }
            var uri = new Uri(target);

            int status = 200;
            byte[] body;
            try
            {
                body = Answer(uri);
                if (body == null)
                {
                    status = 404;
                    body = Encoding.UTF8.GetBytes("not found");
                }
            }
            catch (Exception ex)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(ex.Message);
            }
            Console.WriteLine("server: GET " + uri + " " + status);

            var header = string.Format("HTTP/1.1 {0} {1}\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                status, status == 200 ? "OK" : status == 404 ? "Not Found" : "Internal Server Error", body.Length);
            var headerBytes = Encoding.ASCII.GetBytes(header);
            stream.Write(headerBytes, 0, headerBytes.Length);
            stream.Write(body, 0, body.Length);
            stream.Dispose();
        }
    }

    /// <summary>
    /// The certificate authority kept beside the program; made and kept there when it is missing.
    /// </summary>
    static X509Certificate2 Authority()
    {
        if (File.Exists(CertificateFile) && File.Exists(s_keyFile))
            return X509Certificate2.CreateFromPemFile(CertificateFile, s_keyFile);
        var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=Server stand-in authority", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        var authority = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(10));
        File.WriteAllText(s_keyFile, key.ExportPkcs8PrivateKeyPem());
        File.WriteAllText(CertificateFile, authority.ExportCertificatePem());
        return authority;
    }

    /// <summary>
    /// A certificate that names the host (a DNS name or an IP address), issued by the authority.
    /// </summary>
    static X509Certificate2 CertificateFor(string host)
    {
        lock (s_certificates)
        {
            X509Certificate2 certificate;
            if (!s_certificates.TryGetValue(host, out certificate))
            {
                var key = RSA.Create(2048);
                var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var names = new SubjectAlternativeNameBuilder();
                IPAddress address;
                if (IPAddress.TryParse(host, out address))
                    names.AddIpAddress(address);
                else
                    names.AddDnsName(host);
                request.CertificateExtensions.Add(names.Build());
                var serial = Guid.NewGuid().ToByteArray();
                serial[0] &= 0x7f;
                certificate = request.Create(s_authority, DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1), serial).CopyWithPrivateKey(key);
                s_certificates[host] = certificate;
            }
            return certificate;
        }
    }

    static string ReadHead(Stream stream)
    {
        var head = new StringBuilder();
        int b;
        while ((b = stream.ReadByte()) >= 0)
        {
            head.Append((char)b);
            if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
                break;
        }
        return head.ToString();
    }

    /// <summary>
    /// The reply body, or null for 404.
    /// </summary>
    byte[] Answer(Uri uri)
    {
        var query = uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split('=', 2))
            .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
        var page = uri.Segments.Last();
        if (s_accountParameters.ContainsKey(page))
            return Encoding.UTF8.GetBytes(Login(page, query).ToString());

        var gameServer = m_login.Elements("GameServer")
            .FirstOrDefault(s => (string)s.Attribute("Host") == uri.Host && (int)s.Attribute("Port") == uri.Port);
        if (gameServer != null)
            return Encoding.UTF8.GetBytes(EnterGame(gameServer, query));

        var path = Path.GetFullPath(Path.Combine(m_dataFolder, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
        return path.StartsWith(m_dataFolder + Path.DirectorySeparatorChar) && File.Exists(path) ? File.ReadAllBytes(path) : null;
    }

    XElement Login(string page, Dictionary<string, string> query)
    {
        string account;
        query.TryGetValue(s_accountParameters[page], out account);
        string error = null;
        if (string.IsNullOrEmpty(account))
            error = "no account";
        else if (page == "LeTVGame.aspx" && query.GetValueOrDefault("sign") != Md5(account + LeTVSecret))
            error = "sign check failed";
        if (error != null)
            return new XElement("GameServerStatus", new XElement("Error", error));

        var token = Guid.NewGuid().ToString("N");
        lock (m_tokens)
            m_tokens.Add(token);
        return new XElement("GameServerStatus",
            new XElement("Error"),
            new XElement("NickName", account),
            new XElement("LoginTakon", token),
            new XElement("PlatformAccountId", page.Replace(".aspx", "") + "_" + account),
            m_login.Element("Version"),
            m_login.Element("Notice"),
            m_login.Elements("GameServer").Select(s => new XElement(s.Name, s.Attributes().Where(a => a.Name != "ClientVersion"))));
    }

    string EnterGame(XElement gameServer, Dictionary<string, string> query)
    {
        bool issued;
        lock (m_tokens)
            issued = m_tokens.Contains(query.GetValueOrDefault("token") ?? "");
        if (query.GetValueOrDefault("version") != (string)gameServer.Attribute("ClientVersion"))
            return "versioncheckfail";
        if (!issued)
            return "unknown token";
        if ((string)gameServer.Attribute("Status") == "3")
            return "the server is closed";
        return "ok";
    }

    static string Md5(string text)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }
}
