// Stand-in for the image-search host that WebUtilities calls, which cannot be reached from here.
// A loopback-only HTTP server that is used as the process's web proxy, so the unchanged code's
// URLs reach it. A search page ("/images?q=...&start=N") answers with one img tag per result,
// pointing at a "/images?q=tbn:..." thumbnail, and one logo; each thumbnail is a real PNG drawn
// for its name. Anything else is 404.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ImageSearch
{
    public class ImageSearchServer : IDisposable
    {
        public const int ResultsPerPage = 3;
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public ImageSearchServer()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string target = reader.ReadLine().Split(' ')[1];
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    // A proxy is asked for the absolute URL; a direct request names only the path.
                    Uri uri = new Uri(new Uri("http://localhost/"), target);
                    string type;
                    byte[] body = Answer(uri, out type);
                    string head = (body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Type: " + type
                        + "\r\nContent-Length: " + (body == null ? 0 : body.Length) + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    if (body != null) stream.Write(body, 0, body.Length);
                }
            }
        }

        private static byte[] Answer(Uri uri, out string type)
        {
            type = "text/plain";
            if (uri.AbsolutePath != "/images") return null;
            string query = Parameter(uri, "q");
            if (query.StartsWith("tbn:"))
            {
                type = "image/png";
                return Thumbnail(query.Substring(4));
            }
            int start;
            int.TryParse(Parameter(uri, "start"), out start);
            StringBuilder page = new StringBuilder("<html><body><img src=\"/logo.gif\" alt=\"logo\">");
            for (int i = start; i < start + ResultsPerPage; i++)
            {
                page.Append("<a href=\"/result" + i + "\"><img src=\"/images?q=tbn:" + Uri.EscapeDataString(query) + i + "\" width=16 height=12></a>");
            }
            type = "text/html";
            return Encoding.UTF8.GetBytes(page.Append("</body></html>").ToString());
        }

        private static string Parameter(Uri uri, string name)
        {
            foreach (string pair in uri.Query.TrimStart('?').Split('&'))
            {
                if (pair.StartsWith(name + "=")) return Uri.UnescapeDataString(pair.Substring(name.Length + 1));
            }
            return "";
        }

        /// <summary>
        /// A 16 x 12 PNG in a colour taken from the name.
        /// </summary>
        private static byte[] Thumbnail(string name)
        {
            int hash = 17;
            foreach (char c in name) hash = hash * 31 + c;
            using (Bitmap image = new Bitmap(16, 12))
            using (Graphics graphics = Graphics.FromImage(image))
            using (MemoryStream png = new MemoryStream())
            {
                graphics.Clear(Color.FromArgb(hash & 0xFF, (hash >> 8) & 0xFF, (hash >> 16) & 0xFF));
                image.Save(png, ImageFormat.Png);
                return png.ToArray();
            }
        }
    }
}
