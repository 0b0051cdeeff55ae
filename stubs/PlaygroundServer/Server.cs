// Stand-in for the game's backend server: hosting on loopback, HTTPS with a self-signed certificate made at start.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace PlaygroundServer
{
    /// <summary>
    /// The running server: `POST /auth/api/{game}/{stage}/{build}/{op}` and the WebSocket `/fe/game`
    /// on https://127.0.0.1:port, with accounts and players kept in memory until Stop.
    /// </summary>
    public class Server : IDisposable
    {
        private readonly WebApplication m_app;
        private bool m_stopped;

        public Store Store { get; }

        public int Port { get; }

        private Server(WebApplication app, Store store, int port)
        {
            m_app = app;
            Store = store;
            Port = port;
        }

        /// <summary>
        /// Starts listening and returns once the port is open. dataDir defaults to the Data folder
        /// beside the program.
        /// </summary>
        public static Server Start(int port = 443, string dataDir = null)
        {
            return Start(port, dataDir, false);
        }

        /// <summary>With console, Ctrl+C and SIGTERM stop the server (Main); otherwise only Stop does.</summary>
        private static Server Start(int port, string dataDir, bool console)
        {
            Store store = new Store(dataDir ?? Path.Combine(AppContext.BaseDirectory, "Data"));
            X509Certificate2 certificate = MakeCertificate();

            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            if (!console)
            {
                builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();
            }
            builder.WebHost.ConfigureKestrel(options =>
                options.Listen(IPAddress.Loopback, port, listen => listen.UseHttps(certificate)));

            WebApplication app = builder.Build();
            app.UseWebSockets();
            Auth auth = new Auth(store);
            app.MapPost("/auth/api/{game}/{stage}/{build}/{op}", (RequestDelegate)auth.Handle);
            app.Map("/fe/game", (RequestDelegate)(context => GameSocket.Handle(context, store)));
            app.StartAsync().GetAwaiter().GetResult();
            Console.WriteLine("[PlaygroundServer] listening on https://127.0.0.1:" + port + ", data from " + store.DataDir);
            return new Server(app, store, port);
        }

        /// <summary>Closes the port and every connection; a second call does nothing.</summary>
        public void Stop()
        {
            if (m_stopped)
            {
                return;
            }
            m_stopped = true;
            m_app.StopAsync().GetAwaiter().GetResult();
            m_app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// A self-signed certificate for localhost and 127.0.0.1, valid from yesterday for a year.
        /// </summary>
        private static X509Certificate2 MakeCertificate()
        {
            using (RSA key = RSA.Create(2048))
            {
                CertificateRequest request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                names.AddDnsName("localhost");
                names.AddIpAddress(IPAddress.Loopback);
                request.CertificateExtensions.Add(names.Build());
                using (X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1)))
                {
                    // Reloaded from PFX so that the TLS stack gets a certificate with a usable private key.
                    return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
                }
            }
        }

        /// <summary>
        /// `dotnet run --project stubs/PlaygroundServer [-- port]`: runs until Ctrl+C or SIGTERM.
        /// </summary>
        public static void Main(string[] args)
        {
            Server server = Start(args.Length > 0 ? int.Parse(args[0]) : 443, null, true);
            server.m_app.WaitForShutdownAsync().GetAwaiter().GetResult();
        }

        /// <summary>A host lifetime that leaves the process's signals alone (in-process use).</summary>
        private class QuietLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken)
            {
                return Task.CompletedTask;
            }

            public Task StopAsync(CancellationToken cancellationToken)
            {
                return Task.CompletedTask;
            }
        }
    }
}
