// Stand-in for the vendor's web servers: one HTTP proxy on 127.0.0.1. Plain requests come in absolute form; https
// comes through CONNECT and is answered over TLS with a certificate for that host, signed by a certificate
// authority made at start and written to a file. It serves files from <www>/<host>/<path> (the query ignored),
// answers 404 for anything else, opens a JSESSIONID session for .jsp pages, keeps and prints what is posted to it,
// and prints each request.
//   vendor --www DIR [--www DIR ...] --ca FILE --port FILE --posts DIR
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

var roots = new List<string>();
string caFile = null, portFile = null, postsDir = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--www": roots.Add(args[i + 1]); break;
        case "--ca": caFile = args[i + 1]; break;
        case "--port": portFile = args[i + 1]; break;
        case "--posts": postsDir = args[i + 1]; break;
    }
}

using var caKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
var caRequest = new CertificateRequest("CN=welmeZo vendor stand-in CA", caKey, HashAlgorithmName.SHA256);
caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
caRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
caRequest.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(caRequest.PublicKey, false));
var ca = caRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
File.WriteAllText(caFile, ca.ExportCertificatePem());

var certificates = new ConcurrentDictionary<string, X509Certificate2>();
var posts = 0;
var listener = new TcpListener(IPAddress.Loopback, 0);
listener.Start();
File.WriteAllText(portFile + ".tmp", ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
File.Move(portFile + ".tmp", portFile);
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Handle(client));
}

X509Certificate2 CertificateFor(string host)
{
    return certificates.GetOrAdd(host, h => {
        var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var request = new CertificateRequest("CN=" + h, key, HashAlgorithmName.SHA256);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName(h);
        request.CertificateExtensions.Add(names.Build());
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
        using var issued = request.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30), RandomNumberGenerator.GetBytes(16));
        return issued.CopyWithPrivateKey(key);
    });
}

async Task Handle(TcpClient client)
{
    using (client)
    {
        try
        {
            Stream stream = client.GetStream();
            var request = await Request.Read(stream);
            if (request == null)
                return;
            var url = request.Target;
            if (request.Method == "CONNECT")
            {
                var host = request.Target.Split(':')[0];
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                var tls = new SslStream(stream);
                await tls.AuthenticateAsServerAsync(CertificateFor(host));
                stream = tls;
                request = await Request.Read(stream);
                if (request == null)
                    return;
                url = "https://" + host + request.Target;
            }
            await Serve(stream, new Uri(url), request);
        }
        catch (Exception e)
        {
            Console.WriteLine("vendor: " + e.Message);
        }
    }
}

async Task Serve(Stream stream, Uri uri, Request request)
{
    var session = request.Header("Cookie")?.Split(';').Select(c => c.Trim()).FirstOrDefault(c => c.StartsWith("JSESSIONID="));
    var line = "vendor: " + request.Method + " " + uri.AbsoluteUri + (session != null ? " [" + session + "]" : "");
    var headers = new StringBuilder();
    byte[] body;
    int status;
    if (request.Method == "POST")
    {
        Directory.CreateDirectory(postsDir);
        var kept = Path.Combine(postsDir, "post-" + Interlocked.Increment(ref posts) + ".txt");
        File.WriteAllBytes(kept, request.Body);
        var type = request.Header("Content-Type") ?? "";
        var charset = type.Contains("charset=") ? type.Substring(type.IndexOf("charset=") + 8).Trim() : "utf-8";
        Console.WriteLine(line + " (" + type + ", kept in " + kept + ")\n" + Encoding.GetEncoding(charset).GetString(request.Body));
        status = 200;
        body = Encoding.ASCII.GetBytes("OK");
    }
    else
    {
        var relative = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
        var file = roots.Select(r => Path.Combine(r, uri.Host, relative)).FirstOrDefault(File.Exists);
        status = file != null ? 200 : 404;
        body = file != null ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("Not Found");
        if (file != null && file.EndsWith(".jsp"))
        {
            headers.Append("Content-Type: text/html; charset=utf-8\r\n");
            if (session == null)
            {
                session = "JSESSIONID=" + Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
                headers.Append("Set-Cookie: " + session + "; Path=/\r\n");
                line += " (new session " + session + ")";
            }
        }
        Console.WriteLine(line + " -> " + status);
    }
    // Every response closes the connection, so each connection carries just one request; only 200
    // and 404 are ever sent.
    var head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\n" + headers + "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
    await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
    await stream.WriteAsync(body);
    await stream.FlushAsync();
}

sealed class Request
{
    public string Method, Target;
    public byte[] Body = new byte[0];
    readonly List<string> headers = new List<string>();

    public string Header(string name)
    {
        var header = headers.FirstOrDefault(h => h.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase));
        return header?.Substring(name.Length + 1).Trim();
    }

    /// <summary>Reads one request's head and, by its Content-Length, its body; null when the peer closed.</summary>
    public static async Task<Request> Read(Stream stream)
    {
        var head = new List<byte>();
        var one = new byte[1];
        while (head.Count < 4 || head[^1] != '\n' || head[^2] != '\r' || head[^3] != '\n' || head[^4] != '\r')
        {
            if (await stream.ReadAsync(one) == 0)
                return null;
            head.Add(one[0]);
        }
        var lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
        var first = lines[0].Split(' ');
        var request = new Request { Method = first[0], Target = first[1] };
        request.headers.AddRange(lines.Skip(1));
        // Only Content-Length bodies are read; a chunked request body comes in empty.
        var length = int.Parse(request.Header("Content-Length") ?? "0");
        request.Body = new byte[length];
        await stream.ReadExactlyAsync(request.Body);
        return request;
    }
}
