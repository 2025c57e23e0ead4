// Stand-in for the game's HTTP server: the real server is not rebuilt; each request is answered from a JSON data file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public static class Program
{
    // After login the client keeps the first part of Set-Cookie; its last 16 characters become its request key.
    const string SessionCookie = "PHPSESSID=standin0session0key0123456; path=/";
    static readonly Regex Route = new Regex(@"index\.php/([A-Za-z0-9_]+)/([A-Za-z0-9_]+)");
    static string dataDir, self;

    public static int Main(string[] args)
    {
        int port = 8090;
        if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
        { Console.Error.WriteLine("usage: GameServer [port] [data folder]"); return 2; }
        dataDir = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
        if (string.IsNullOrEmpty(dataDir)) dataDir = FindDefaultData();
        if (dataDir == null || !Directory.Exists(dataDir)) { Console.Error.WriteLine("data folder not found: " + dataDir); return 2; }
        dataDir = Path.GetFullPath(dataDir);
        self = "http://127.0.0.1:" + port + "/";
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        try { listener.Start(); }
        catch (SocketException e) { Console.Error.WriteLine("cannot listen on " + self + ": " + e.Message); return 1; }

        ManualResetEventSlim stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); } catch (Exception) { return; } // stopped
                ThreadPool.QueueUserWorkItem(_ => Handle(client));
            }
        }) { IsBackground = true }.Start();
        Console.WriteLine("data folder " + dataDir);
        Console.WriteLine("listening on " + self);
        stop.Wait();
        listener.Stop();
        Console.WriteLine("stopped");
        return 0;
    }

    // One request per connection: read the head, discard the body, answer, close.
    static void Handle(TcpClient client)
    {
        using (client)
        using (Stream s = new BufferedStream(client.GetStream()))
        {
            try
            {
                string[] request = ReadLine(s).Split(' ');
                if (request.Length < 2) return;
                long length = 0; bool chunked = false, expect = false;
                for (string h = ReadLine(s); h.Length > 0; h = ReadLine(s))
                {
                    int c = h.IndexOf(':');
                    if (c < 0) continue;
                    string name = h.Substring(0, c).Trim().ToLowerInvariant(), value = h.Substring(c + 1).Trim();
                    if (name == "content-length") long.TryParse(value, out length);
                    else if (name == "transfer-encoding") chunked = value.ToLowerInvariant().Contains("chunked");
                    else if (name == "expect") expect = value.ToLowerInvariant() == "100-continue";
                }
                if (expect) { Write(s, "HTTP/1.1 100 Continue\r\n\r\n"); s.Flush(); }
                if (chunked)
                {
                    for (long n; (n = Convert.ToInt64(ReadLine(s).Split(';')[0].Trim(), 16)) > 0; ReadLine(s)) Skip(s, n);
                    while (ReadLine(s).Length > 0) { } // trailers
                }
                else Skip(s, length);

                string path = request[1].Split('?')[0];
                int status = 404;
                string body = "no data file for " + path + "\n", type = "text/plain; charset=utf-8";
                Match m = Route.Match(path);
                string file = m.Success ? Path.Combine(dataDir, m.Groups[1].Value, m.Groups[2].Value + ".json") : null;
                if (file != null && File.Exists(file))
                {
                    body = File.ReadAllText(file, Encoding.UTF8).Replace("{self}", self);
                    type = "application/json; charset=utf-8";
                    status = 200;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                Write(s, "HTTP/1.1 " + (status == 200 ? "200 OK" : "404 Not Found") + "\r\nContent-Type: " + type
                    + "\r\nContent-Length: " + bytes.Length + "\r\nSet-Cookie: " + SessionCookie + "\r\nConnection: close\r\n\r\n");
                s.Write(bytes, 0, bytes.Length);
                s.Flush();
                Console.WriteLine(request[0] + " " + path + " " + status);
            }
            catch (Exception e) { Console.WriteLine("request failed: " + e.Message); }
        }
    }

    static string ReadLine(Stream s)
    {
        StringBuilder sb = new StringBuilder();
        for (int b = s.ReadByte(); b != '\n'; b = s.ReadByte())
        {
            if (b < 0) throw new IOException("connection closed");
            if (b != '\r') sb.Append((char)b);
            if (sb.Length > 65536) throw new IOException("line too long");
        }
        return sb.ToString();
    }

    static void Skip(Stream s, long n)
    {
        byte[] buf = new byte[8192];
        for (int r; n > 0; n -= r)
            if ((r = s.Read(buf, 0, (int)Math.Min(buf.Length, n))) <= 0) throw new IOException("connection closed");
    }

    static void Write(Stream s, string text) { byte[] b = Encoding.ASCII.GetBytes(text); s.Write(b, 0, b.Length); }

    // Walks up from the program's folder to the one holding GameServer.csproj and data/.
    static string FindDefaultData()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "GameServer.csproj")) && Directory.Exists(Path.Combine(d.FullName, "data")))
                return Path.Combine(d.FullName, "data");
        return null;
    }
}
