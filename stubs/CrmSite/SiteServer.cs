// Stand-in for the CRM web site that the desktop client talks to (index.php, ws=1, P1=method).
// Not the real site: in-memory state seeded from site-data.json, for running and testing the client on this machine.
// This file: the HTTP side (HttpListener on 127.0.0.1 and localhost), usable in-process from a test.

using System.Net;
using System.Text;

namespace CrmSite;

public sealed class SiteServer : IDisposable
{
    private static readonly Encoding Utf8 = new UTF8Encoding(false);
    private HttpListener listener;
    private Thread loop;

    public int Port { get; }
    public Site Site { get; }
    public string Url
    {
        get { return "http://127.0.0.1:" + Port + "/index.php"; }
    }

    public SiteServer(int port, string dataPath)
    {
        Port = port;
        Site = Site.Load(dataPath);
    }

    public void Start()
    {
        listener = Listen("127.0.0.1", "localhost") ?? Listen("127.0.0.1") ?? Listen("localhost")
            ?? throw new InvalidOperationException("Cannot listen on port " + Port);
        loop = new Thread(Serve) { IsBackground = true, Name = "CrmSite" };
        loop.Start();
    }

    private HttpListener Listen(params string[] hosts)
    {
        HttpListener l = new HttpListener();
        foreach (string host in hosts)
        {
            l.Prefixes.Add("http://" + host + ":" + Port + "/");
        }
        try
        {
            l.Start();
            return l;
        }
        catch (Exception)
        {
            l.Close();
            return null;
        }
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ => Reply(context));
        }
    }

    private void Reply(HttpListenerContext context)
    {
        try
        {
            HttpListenerRequest request = context.Request;
            int status = 200;
            string body;
            if (!request.Url.AbsolutePath.EndsWith("index.php", StringComparison.OrdinalIgnoreCase))
            {
                status = 404;
                body = Site.Error("Not found");
            }
            else if (request.HttpMethod != "POST")
            {
                status = 405;
                body = Site.Error("POST required");
            }
            else
            {
                string text;
                using (StreamReader reader = new StreamReader(request.InputStream, Utf8))
                {
                    text = reader.ReadToEnd();
                }
                body = Site.Handle(Form.Parse(text));
            }
            byte[] bytes = Utf8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
            context.Response.Abort();
        }
    }

    public void Dispose()
    {
        if (listener != null)
        {
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (Exception)
            {
            }
            loop?.Join(2000);
            listener = null;
        }
    }
}
