// Stand-in for the Oblatix controller's web server and for the provisioning server, neither of
// which can be had here. It listens on 127.0.0.1 and answers from each request itself:
// - HEAD and GET on any path: 200, as the controller's web server does;
// - /CMD/?CMD=SendCmd&SUBCMD=<command>[&LINES=<n>&DATA=<3 digits a byte>]: the command and the bytes
//   it decoded; it keeps the last data, so a later command reports how many bytes it holds;
// - GetProvision.php?Ident=<id>: the rights that the rights file lists for that ident (a line a
//   device: the ident, then its rights), or an empty body.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace OblatixServer
{
    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string rightsFile;
        private byte[] data = new byte[0];

        public Server(int port, string rightsFile)
        {
            this.rightsFile = rightsFile;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: OblatixServer <port> <rights file>");
                Environment.Exit(2);
            }
            new Server(int.Parse(args[0]), args[1]).Start();
            Console.WriteLine($"Listening on http://127.0.0.1:{args[0]}/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Serve);
        }

        public void Stop()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Console.WriteLine($"{context.Request.HttpMethod} {context.Request.RawUrl}");
                string answer;
                try
                {
                    answer = Answer(context.Request);
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    answer = ex.Message;
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentLength64 = body.Length;
                if (context.Request.HttpMethod != "HEAD")
                    context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string Answer(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            if (path.EndsWith("/GetProvision.php"))
            {
                string ident = request.QueryString["Ident"];
                string line = File.ReadLines(rightsFile).FirstOrDefault(l => l.Split(' ')[0] == ident);
                return line == null ? "" : line.Substring(ident.Length).Trim();
            }
            if (path.StartsWith("/CMD/") && request.QueryString["SUBCMD"] != null)
            {
                string command = request.QueryString["SUBCMD"];
                string digits = request.QueryString["DATA"];
                if (digits == null)
                    return $"{command}: holding {data.Length} bytes";
                data = Enumerable.Range(0, digits.Length / 3).Select(i => byte.Parse(digits.Substring(3 * i, 3))).ToArray();
                return $"{command}: DATA={digits} bytes {string.Join(",", data)}";
            }
            return "";
        }
    }
}
