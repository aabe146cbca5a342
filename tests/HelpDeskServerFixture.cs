using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Telemetry.Utils.CommonUtils.DebugLog;

namespace Telemetry.BL.RemoteIssueCreator.Tests
{
    /// <summary>
    /// Starts the stand-in HelpDesk service on a free loopback port and stops it afterwards.
    /// </summary>
    public sealed class HelpDeskServerFixture : IDisposable
    {
        public const string Password = "secret";

        private readonly Process _server;

        public string Uri { get; }

        public HelpDeskServerFixture()
        {
            Uri = "http://127.0.0.1:" + FreePort();
            var server_dll = typeof(HelpDeskServerFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(x => x.Key == "HelpDeskServer").Value;

            _server = new Process
            {
                StartInfo = new ProcessStartInfo("dotnet", $"\"{server_dll}\" --urls {Uri} --Users:alice={Password} --Users:bob={Password}")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                },
            };

            var listening = new ManualResetEventSlim();
            _server.OutputDataReceived += (sender, args) =>
            {
                if (args.Data?.Contains("Now listening on") == true)
                {
                    listening.Set();
                }
            };
            _server.Start();
            _server.BeginOutputReadLine();

            if (!listening.Wait(TimeSpan.FromSeconds(60)))
            {
                Dispose();
                throw new InvalidOperationException("The HelpDesk stand-in did not start.");
            }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!_server.HasExited)
            {
                _server.Kill();
                _server.WaitForExit();
            }
        }
    }

    /// <summary>
    /// Keeps the lines written to it, as a host's debug log would write them out.
    /// </summary>
    public class DebugLog : ISimpleDebugLogManager
    {
        public List<string> Lines { get; } = new List<string>();

        public void Write(string message) => Lines.Add(message);
    }
}
