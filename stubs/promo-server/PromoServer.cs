// Stand-in for the company's promotion server, which can't be had here. It answers as an HTTP proxy
// is asked (the full URL in the request line), so the game reaches it through the setting
// http_proxy=http://127.0.0.1:PORT and keeps its own host name. For the app name in the path it
// serves, from data/APP.xml beside it, the release (GET /api/v1/release/APP/) and the catalog
// (GET /api/v1/catalog/APP/); 404 for anything else.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

public class PromoServer
{
    readonly TcpListener listener;

    public PromoServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public static void Main(string[] args)
    {
        PromoServer server = new PromoServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
        Console.WriteLine("promotion server on http://127.0.0.1:" + server.Port);
        server.Serve().Wait();
    }

    public async Task Serve()
    {
        while (true)
        {
            TcpClient client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => answer(client));
        }
    }

    static void answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }

            string body = request.Length == 3 ? content(request[1]) : null;
            byte[] data = Encoding.UTF8.GetBytes(body ?? "not found");
            string head = string.Format("HTTP/1.1 {0}\r\nContent-Type: {1}\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                body == null ? "404 Not Found" : "200 OK", body == null ? "text/plain" : "application/xml", data.Length);
            byte[] headData = Encoding.ASCII.GetBytes(head);
            stream.Write(headData, 0, headData.Length);
            stream.Write(data, 0, data.Length);
        }
    }

    /// <summary>The XML for a request target such as http://host/api/v1/catalog/CubeTicTac/, or null.</summary>
    static string content(string target)
    {
        Uri uri;
        if (!Uri.TryCreate(target, UriKind.Absolute, out uri) && !Uri.TryCreate(new Uri("http://localhost"), target, out uri))
            return null;
        string[] parts = uri.AbsolutePath.Trim('/').Split('/');
        if (parts.Length != 4 || parts[0] != "api" || parts[1] != "v1" || parts[3].IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            return null;
        string file = Path.Combine(AppContext.BaseDirectory, "data", parts[3] + ".xml");
        if (!File.Exists(file))
            return null;
        XDocument catalog = XDocument.Load(file);
        if (parts[2] == "catalog")
            return catalog.ToString();
        if (parts[2] == "release")
            return catalog.Root.Element("Release").ToString();
        return null;
    }
}
