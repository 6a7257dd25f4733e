using System.Diagnostics;

namespace welmezo.Tests
{
    /// <summary>
    /// One start of the program through stubs/start.sh, as a user starts it, with a home folder of its own:
    /// lines can be sent to its host input and its output (the program's, the stand-ins') waited for.
    /// </summary>
    sealed class Run : IDisposable
    {
        public static readonly string Top = FindTop();
        readonly Process process;
        readonly List<string> output = new List<string>();

        public Run(string home, string www, params string[] args)
        {
            Home = home ?? Directory.CreateTempSubdirectory("welmezo-home").FullName;
            var info = new ProcessStartInfo("bash") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(Path.Combine(Top, "stubs", "start.sh"));
            foreach (var arg in args)
                info.ArgumentList.Add(arg);
            info.Environment["HOME"] = Home;
            info.Environment["WELMEZO_WWW"] = www ?? "";
            process = new Process { StartInfo = info };
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string Home { get; }

        /// <summary>Stops the vendor stand-in that this start runs on.</summary>
        public void StopVendor()
        {
            Process.Start("pkill", new[] { "-P", process.Id.ToString(), "-f", "vendor.dll" }).WaitForExit();
        }

        public string Output { get { lock (output) return string.Join("\n", output); } }

        public string CachesFolder { get { return Path.Combine(Home, "Library", "Caches", "welmezo"); } }

        public void Send(string line)
        {
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
        }

        /// <summary>Waits for the count-th output line that contains the text.</summary>
        public string WaitFor(string text, int count = 1)
        {
            var until = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < until)
            {
                lock (output)
                {
                    var found = output.Where(l => l.Contains(text)).Skip(count - 1).FirstOrDefault();
                    if (found != null)
                        return found;
                }
                Thread.Sleep(50);
            }
            throw new Xunit.Sdk.XunitException("no line with \"" + text + "\" in:\n" + Output);
        }

        /// <summary>Ends the host input and waits for the program to end by itself.</summary>
        public string Finish()
        {
            process.StandardInput.Close();
            if (!process.WaitForExit(30000))
                throw new Xunit.Sdk.XunitException("the program did not end:\n" + Output);
            process.WaitForExit();
            return Output;
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill(true);
            process.Dispose();
        }

        /// <summary>An extra folder for the vendor stand-in to serve, with the given files by host and path.</summary>
        public static string Www(params (string path, string content)[] files)
        {
            var www = Directory.CreateTempSubdirectory("welmezo-www").FullName;
            foreach (var (path, content) in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(www, path)));
                File.WriteAllText(Path.Combine(www, path), content);
            }
            return www;
        }

        static string FindTop()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "start.sh")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
