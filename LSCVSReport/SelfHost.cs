// Stand-in for the web app's ASP.NET host and its sign-in, which cannot run here: the app's own
// start (WebApiConfig.Register) served by HttpListener on 127.0.0.1, each request handed to Web
// API's HttpServer. The sign-in gives each request the user named in its Basic authorization
// header, with that user's roles from the configuration ("roles:<user>"); a request without the
// header is anonymous with no roles. At start, each connection string's database is brought up
// to its schema (Database/<name>.sql).
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using GSF.Data;
using GSF.Security;

namespace LSCVSReport
{
    public static class SelfHost
    {
        public static void Main()
        {
            string prefix = $"http://127.0.0.1:{ConfigurationManager.AppSettings["port"]}/";
            // HttpServer's SendAsync is protected, so the invoker is what lets Serve hand it
            // requests.
            HttpMessageInvoker server = new HttpMessageInvoker(CreateServer());
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Listening on " + prefix);

            // Never returns: GetContext blocks for the next request, and each one is served on the
            // thread pool without awaiting, so a slow request does not hold up accepting.
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Task.Run(() => Serve(server, context));
            }
        }

        public static HttpServer CreateServer()
        {
            // The collection includes connection strings inherited from machine-wide
            // configuration; any without a matching script are simply skipped.
            foreach (ConnectionStringSettings settings in ConfigurationManager.ConnectionStrings)
            {
                string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", settings.Name + ".sql");

                // The script runs on every start, so its statements must succeed against an
                // existing database, or startup throws.
                if (File.Exists(schema))
                {
                    using (AdoDataConnection connection = new AdoDataConnection(settings.Name))
                        connection.ExecuteNonQuery(File.ReadAllText(schema));
                }
            }

            HttpConfiguration config = new HttpConfiguration();
            WebApiConfig.Register(config);
            // A message handler runs before routing, so every request, matched or not, gets a
            // principal.
            config.MessageHandlers.Add(new SignIn());
            // Builds the attribute routes now, so a faulty route fails at start instead of on the
            // first request.
            config.EnsureInitialized();
            return new HttpServer(config);
        }

        private static async Task Serve(HttpMessageInvoker server, HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(request.HttpMethod), request.Url);
            // The body is buffered in full; a request without one still gets empty content, which
            // gives content headers somewhere to go.
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            message.Content = new ByteArrayContent(body.ToArray());

            foreach (string name in request.Headers.AllKeys)
            {
                // Request headers such as Authorization are accepted here; content headers such as
                // Content-Type are refused and fall through to the content.
                if (!message.Headers.TryAddWithoutValidation(name, request.Headers.GetValues(name)))
                    message.Content.Headers.TryAddWithoutValidation(name, request.Headers.GetValues(name));
            }

            using (HttpResponseMessage response = await server.SendAsync(message, CancellationToken.None))
            {
                context.Response.StatusCode = (int)response.StatusCode;
                byte[] content = response.Content == null ? new byte[0] : await response.Content.ReadAsByteArrayAsync();

                // Only the status, Content-Type and body reach the client; other response headers
                // are not copied.
                if (response.Content?.Headers.ContentType != null)
                    context.Response.ContentType = response.Content.Headers.ContentType.ToString();

                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.Close();
            }
        }

        private class SignIn : DelegatingHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                AuthenticationHeaderValue authorization = request.Headers.Authorization;
                // An empty name makes GenericIdentity report IsAuthenticated as false.
                IIdentity identity = new GenericIdentity("");
                string[] roles = new string[0];

                if (authorization?.Scheme == "Basic" && authorization.Parameter != null)
                {
                    // Only the part before the first colon is used: "user1:secret" yields user1.
                    // Malformed Base64 throws FormatException here.
                    string user = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Parameter)).Split(':')[0];
                    identity = new GenericIdentity(user, "Basic");
                    // Example: "roles:user1" set to "Admin, Viewer," gives Admin and Viewer; a
                    // missing setting gives no roles.
                    roles = (ConfigurationManager.AppSettings["roles:" + user] ?? "").Split(',').Select(role => role.Trim()).Where(role => role.Length > 0).ToArray();
                }

                // Controllers read this principal as User.
                request.GetRequestContext().Principal = new SecurityPrincipal(identity, roles);
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
