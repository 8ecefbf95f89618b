// Stand-in for the collection server: not the real service (see Program.cs).
namespace FiboServer
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.Threading;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Data;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;

    /// <summary>
    /// Serves the collection server's part of IFiboService over HttpListener.
    /// </summary>
    public class FiboServer : IDisposable
    {
        private const string ProfilePath = "/config/get-configuration-profile";
        private const string WhitelistPath = "/config/get-PU-printers-white-list";

        private readonly HttpListener listener = new HttpListener();
        private readonly string dataFolder;
        private int uploads;

        public FiboServer(string prefix, string dataFolder)
        {
            this.listener.Prefixes.Add(prefix);
            this.dataFolder = dataFolder;

            // Numbering goes on after the uploads of an earlier run, so none is overwritten.
            this.uploads = Directory.Exists(this.UploadsFolder) ? Directory.GetFiles(this.UploadsFolder, "*.body").Length : 0;
        }

        /// <summary>
        /// Gets the folder where each upload's body and headers are stored.
        /// </summary>
        public string UploadsFolder
        {
            get { return Path.Combine(this.dataFolder, "uploads"); }
        }

        public void Start()
        {
            this.listener.Start();
            new Thread(this.Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception) when (!this.listener.IsListening)
                {
                    return;
                }

                using (HttpListenerResponse response = context.Response)
                {
                    this.Serve(context.Request, response);
                }
            }
        }

        private void Serve(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (request.HttpMethod == "GET" && path == ProfilePath)
            {
                string profile = Path.Combine(this.dataFolder, "profiles", Path.GetFileName(request.QueryString["productnumber"] ?? string.Empty) + ".json");
                WriteFile(response, File.Exists(profile) ? profile : Path.Combine(this.dataFolder, "profiles", "default.json"));
            }
            else if (request.HttpMethod == "GET" && path == WhitelistPath)
            {
                WriteFile(response, Path.Combine(this.dataFolder, "whitelist.json"));
            }
            else if (request.HttpMethod == "POST" && path != ProfilePath && path != WhitelistPath)
            {
                this.Upload(request, response);
            }
            else
            {
                response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
            }
        }

        private void Upload(HttpListenerRequest request, HttpListenerResponse response)
        {
            byte[] body;
            using (MemoryStream buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }

            string bodyMd5 = NFiboSecureAlgorithms.ConvertBytesArrayToMD5Hash(body);

            string contentMd5 = request.Headers["Content-MD5"];
            if (contentMd5 != null && !string.Equals(contentMd5, bodyMd5, StringComparison.OrdinalIgnoreCase))
            {
                response.StatusCode = (int)HttpStatusCode.Conflict;
                return;
            }

            Directory.CreateDirectory(this.UploadsFolder);
            string name = string.Format(CultureInfo.InvariantCulture, "upload_{0:yyyyMMdd_HHmmss}_{1}", DateTime.Now, Interlocked.Increment(ref this.uploads));
            FibDataResponse answer = new FibDataResponse
            {
                BodyFileName = name + ".body",
                BodyFileLength = body.Length,
                BodyMD5 = bodyMd5,
                HeadersFileName = name + ".headers"
            };
            File.WriteAllBytes(Path.Combine(this.UploadsFolder, answer.BodyFileName), body);
            using (StreamWriter headers = new StreamWriter(Path.Combine(this.UploadsFolder, answer.HeadersFileName)))
            {
                headers.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " HTTP/" + request.ProtocolVersion);
                foreach (string key in request.Headers.AllKeys)
                {
                    headers.WriteLine(key + ": " + request.Headers[key]);
                }
            }

            response.ContentType = "application/json";
            new DataContractJsonSerializer(typeof(FibDataResponse)).WriteObject(response.OutputStream, answer);
        }

        private static void WriteFile(HttpListenerResponse response, string file)
        {
            byte[] content = File.ReadAllBytes(file);
            response.ContentType = "application/json";
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
        }
    }
}
