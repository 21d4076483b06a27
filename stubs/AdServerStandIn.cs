// Stand-in for the ad server: a small HTTP server on 127.0.0.1 that answers /api/app/<code> with a properties document and /icon.png with a placeholder icon.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class AdServerStandIn
{
    // A 2x2 red PNG.
    private static readonly byte[] Icon = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAAEUlEQVR4nGP4z8DwH4QZYAwAR8oH+WdZbrcAAAAASUVORK5CYII=");

    private static HttpListener listener;

    public static string Address { get; private set; }

    public static string Document
    {
        get
        {
            return $$"""
            {
                "app": { "enable": 1, "id": 1, "name": "Stand-in app", "group": 1, "icon_version": 1,
                    "links": [ { "platform": 1, "bundle": "com.example.othergame", "link": "https://play.google.com/store/apps/details?id=com.example.othergame", "icon": "{{Address}}/icon.png", "icon_version": 1 } ] },
                "screen_ads": [
                    { "name": "start", "enable": 1, "type": 3, "info": { "delay": 1, "showtype": 0 }, "q": ["1", "2"] },
                    { "name": "end", "enable": 1, "type": 1, "info": { "showtype": 0 }, "q": ["1"] },
                    { "name": "interval", "enable": 1, "type": 3, "info": { "interval": 60, "Chartboost": 50, "AdBuddiz": 50 } },
                    { "name": "tap", "enable": 1, "type": 3, "info": { "count": 15, "Chartboost": 50, "AdBuddiz": 50 } },
                    { "name": "menu", "enable": 1, "type": 11, "info": { "showtype": 1, "everycall": 1 }, "q": ["1", "2", "8"] }
                ],
                "banners": [ { "name": "main", "shiftx": 0, "shifty": 10, "pivot": 7 } ],
                "pushes": [ { "group": 1, "name": "Come back", "template": "The office is waiting for you!", "start_time": 24, "push_length": 3, "period": 24, "priority": 1 } ]
            }
            """;
        }
    }

    public static string Start()
    {
        Stop();
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        Address = "http://127.0.0.1:" + port;
        listener = new HttpListener();
        listener.Prefixes.Add(Address + "/");
        listener.Start();
        HttpListener current = listener;
        Task.Run(() => Serve(current));
        return Address;
    }

    public static void Stop()
    {
        if (listener != null)
            listener.Close();
        listener = null;
    }

    private static async Task Serve(HttpListener server)
    {
        while (server.IsListening)
        {
            HttpListenerContext context;
            try { context = await server.GetContextAsync(); }
            catch { return; }

            string path = context.Request.Url.AbsolutePath;
            byte[] body = null;
            if (path.StartsWith("/api/app/"))
            {
                body = Encoding.UTF8.GetBytes(Document);
                context.Response.ContentType = "application/json";
            }
            else if (path == "/icon.png")
            {
                body = Icon;
                context.Response.ContentType = "image/png";
            }
            if (body == null)
                context.Response.StatusCode = 404;
            else
                context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
