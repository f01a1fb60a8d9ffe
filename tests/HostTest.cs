using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CubeGame.Host;
using Quixo.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CubeGame.Tests
{
    /// <summary>
    /// Drives the game through host/ as a user does, on one data folder for the whole run (the Factory
    /// singleton keeps its path), with a fresh player and what the program prints captured.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        protected static readonly string DataDir = Path.Combine(Path.GetTempPath(), "cubegame-tests-" + Environment.ProcessId);
        readonly TextWriter original = Console.Out;
        protected readonly StringWriter Printed = new StringWriter();
        protected readonly SceneHost Host;
        protected string Screen;

        protected HostTest()
        {
            Console.SetOut(TextWriter.Synchronized(Printed));
            typeof(PlayerDataStore).GetField("data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new PlayerData());
            Host = new SceneHost(DataDir, "Tester");
            Screen = Host.Start();
        }

        public void Dispose()
        {
            Console.SetOut(original);
        }

        protected static PlayerData Player { get { return Factory.Instance.getDataStorage().Data; } }

        protected string Do(params string[] commands)
        {
            foreach (string command in commands)
                Screen = Host.Execute(command);
            return Screen;
        }

        /// <summary>Runs frames until the screen holds the text, for at most the simulated seconds.</summary>
        protected string WaitFor(string text, float seconds = 10)
        {
            for (float waited = 0; !Screen.Contains(text); waited += 0.1f)
            {
                Assert.True(waited < seconds, "never shown: " + text + "\n" + Screen);
                Host.Wait(0.1f);
                Screen = Host.Show();
            }
            return Screen;
        }

        /// <summary>player.xml once the game's background save has written the text.</summary>
        protected static string PlayerXmlWith(string text)
        {
            string path = Path.Combine(DataDir, "player.xml"), xml = string.Empty;
            for (int i = 0; i < 100 && !xml.Contains(text); i++)
            {
                Thread.Sleep(20);
                try { xml = File.ReadAllText(path); } catch (IOException) { }
            }
            Assert.Contains(text, xml);
            return xml;
        }

        /// <summary>A cell of the faces as printed (1-based like tap): " a ", "(a)", "<b>", " . " or " # ".</summary>
        protected string Cell(int layer, int row, int col)
        {
            string[] lines = Screen.Split('\n');
            int header = Array.FindIndex(lines, l => l.StartsWith("  layer 1"));
            return lines[header + row].Substring((layer - 1) * 17 + 2 + (col - 1) * 3, 3);
        }

        /// <summary>All cells of the faces as printed.</summary>
        protected string Faces()
        {
            string[] lines = Screen.Split('\n');
            int header = Array.FindIndex(lines, l => l.StartsWith("  layer 1"));
            return string.Join("\n", lines.Skip(header + 1).Take(5));
        }

        protected string Rotation()
        {
            return Screen.Split('\n').Single(l => l.StartsWith("rotation: "));
        }

        /// <summary>The number the screen gives the first button with that caption.</summary>
        protected string ButtonNumber(string caption)
        {
            string line = Screen.Split('\n').First(l => l.Contains(" button \"" + caption + "\""));
            return line.Trim().Split(' ')[0];
        }
    }
}
