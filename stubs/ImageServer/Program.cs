// Stand-in for the flashing-image server and the update server that the app downloads from. It
// serves the files of one folder by the request's URL path, whatever the host, and answers the
// absolute-form request line that a proxy gets, so the app's own URLs reach it when http_proxy
// points here. Usage: RoofFlash.ImageServer FOLDER; it listens on 127.0.0.1 at the port that
// IMAGE_SERVER_PORT names (8765 where unset).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

string root = Path.GetFullPath(args.Length > 0 ? args[0] : "files");
int port = int.Parse(Environment.GetEnvironmentVariable("IMAGE_SERVER_PORT") ?? "8765");
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("image server on 127.0.0.1:" + port + " serving " + root);
while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client, root));
}

static void Serve(TcpClient client, string root)
{
    using (client)
    using (NetworkStream stream = client.GetStream())
    {
        var reader = new StreamReader(stream, Encoding.ASCII);
        string[] request = (reader.ReadLine() ?? "").Split(' ');
        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
        if (request.Length < 3) return;
        // "GET http://host/path HTTP/1.1" from a proxy's client, or "GET /path HTTP/1.1".
        string path = Uri.UnescapeDataString(new Uri(new Uri("http://localhost/"), request[1]).AbsolutePath);
        string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
        bool found = request[0] == "GET" && file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file);
        byte[] body = found ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("Not Found");
        string head = (found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length
            + "\r\nContent-Type: application/octet-stream\r\nConnection: close\r\n\r\n";
        Console.WriteLine(request[0] + " " + request[1] + (found ? " 200" : " 404"));
        stream.Write(Encoding.ASCII.GetBytes(head));
        stream.Write(body);
    }
}
