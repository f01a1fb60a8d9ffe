/*
 * Runs More Games end to end. Each test starts CubeGame.Host.dll with dotnet as a child process on
 * its own temporary data folder, writes commands to its standard input and checks everything it
 * printed. A PromoServer created with port 0 reports its Port, and the child reaches it because
 * its http_proxy points there. The first test lets the catalog come from that server and checks
 * that it is cached in catalog.xml. The second writes checked.xml and catalog.xml itself before
 * starting the child.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using AppPromotion;
using Xunit;

namespace CubeGame.Tests
{
    /// <summary>
    /// More Games as a user starts it: host/ in its own process on a fresh data folder, reaching the
    /// promotion-server stand-in through the http_proxy setting.
    /// </summary>
    public class PromotionTests : IDisposable
    {
        /// <summary>
        /// A new GUID keeps every instance's folder apart. xUnit creates a new instance for each
        /// test, and Dispose deletes the folder with all its contents.
        /// </summary>
        readonly string data = Path.Combine(Path.GetTempPath(), "cubegame-promo-" + Guid.NewGuid().ToString("N"));
        readonly PromoServer server = new PromoServer(0);

        public PromotionTests()
        {
            Directory.CreateDirectory(data);
            // Serve is started and left running without being awaited, so it can answer the
            // child's requests while the test continues.
            _ = server.Serve();
        }

        public void Dispose()
        {
            Directory.Delete(data, true);
        }

        string runHost(params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "CubeGame.Host.dll"), "--data", data })
                start.ArgumentList.Add(arg);
            // Sends the child's HTTP traffic to the local server. no_proxy is removed so an
            // inherited value cannot route local addresses around the proxy.
            start.Environment["http_proxy"] = "http://127.0.0.1:" + server.Port;
            start.Environment.Remove("no_proxy");
            using (Process host = Process.Start(start))
            {
                foreach (string command in commands)
                    host.StandardInput.WriteLine(command);
                // quit ends the host after the commands, so ReadToEnd returns when the child
                // closes its output. All output is read before WaitForExit, which could otherwise
                // block on a full pipe.
                host.StandardInput.WriteLine("quit");
                string output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(30000));
                return output;
            }
        }

        [Fact]
        public void MoreGamesShowsTheServersAppsWithIconsAndCachesThem()
        {
            // wait 40 gives the catalog and its icons 40 seconds to arrive before the second app
            // is clicked.
            string shown = runHost("click More Games", "wait 40", "click Example App Two");
            Assert.Contains("button \"Example App One\"", shown);
            Assert.Contains("texture 32x32", shown);
            Assert.Contains("texture 48x48", shown);
            Assert.Contains("[open url] market://details?id=example.talvevia.app2", shown);
            // The catalog fetched from the server is cached in catalog.xml in the data folder.
            Assert.Contains("<Title>Example App Two</Title>", File.ReadAllText(Path.Combine(data, "catalog.xml")));
        }

        [Fact]
        public void AReleaseCheckedThisWeekTakesTheCachedCatalogWithoutAskingTheServer()
        {
            // A release check dated today that names the same Android release 1 as the cached
            // catalog lets the host use the cache, so none of the server's apps appear.
            ReleaseCheck check = new ReleaseCheck { FromWeb = new ReleaseNum("Android", 1) };
            check.CheckedFromDate.setTodayAsCurrent();
            string icon = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources/IXSAVEX/ManualImages/manImg_1.png")));
            PromotionCollection cached = new PromotionCollection { Release = new ReleaseNum("Android", 1) };
            cached.Apps.Add(new AppPromo(7, "example.cached", "Cached App", icon, "cached.png", icon.Length));
            write(check, "checked.xml");
            write(cached, "catalog.xml");

            string shown = runHost("click More Games", "wait 40");
            Assert.Contains("button \"Cached App\"", shown);
            // 256x256 is the size of the manual image used as the cached app's icon.
            Assert.Contains("texture 256x256", shown);
            Assert.DoesNotContain("Example App One", shown);
        }

        /// <summary>
        /// Serializes the value with XmlSerializer into the data folder, replacing any file of that
        /// name.
        /// </summary>
        void write<T>(T value, string file)
        {
            using (FileStream stream = new FileStream(Path.Combine(data, file), FileMode.Create))
                new XmlSerializer(typeof(T)).Serialize(stream, value);
        }
    }
}
