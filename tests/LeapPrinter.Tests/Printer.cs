/*
 * Runs the built program under mono with the queues Receipt and Office and drives it the way the
 * staff client does. The constructor collects the program's standard output under a lock and
 * returns only once "Beginning Run Loop" appears. print clears old PDFs and writes the slip into
 * the PolReceipt pipe, then read polls lpstat and pdftotext until the queue's page is ready. Every
 * wait goes through waitFor, and Dispose ends the program if it is still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace LeapPrinter.Tests
{
    // Starts the built LeapPrinter.exe with mono on the stand-in printers and sends it slips.
    public class Printer : IDisposable
    {
        public Process program;
        private StringBuilder output = new StringBuilder();

        public Printer()
        {
            // CodeBase is a file URI of the assembly holding SlipManager, and LocalPath turns it
            // into a path mono accepts.
            string exe = new Uri(typeof(SlipManager).Assembly.CodeBase).LocalPath;
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" Receipt Office");
            info.WorkingDirectory = Path.GetDirectoryName(exe);
            info.EnvironmentVariables["DISPLAY"] = ":99";
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            program = Process.Start(info);
            // Lines arrive on another thread, so these appends and text() share the lock.
            program.OutputDataReceived += (sender, e) => { lock (output) { output.AppendLine(e.Data); } };
            program.BeginOutputReadLine();
            waitFor(() => text().Contains("Beginning Run Loop"));
        }

        public string text()
        {
            lock (output)
            {
                return output.ToString();
            }
        }

        // Sends the slip as the staff client does and returns the text of the page printed on the queue.
        public string print(string slip, string queue)
        {
            foreach (string pdf in Directory.GetFiles("/tmp/leapprinter", "*.pdf"))
            {
                File.Delete(pdf);
            }
            send(slip);
            return read(queue);
        }

        public void send(string slip)
        {
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", "PolReceipt", PipeDirection.Out))
            {
                pipe.Connect(10000);
                byte[] bytes = Encoding.ASCII.GetBytes(slip);
                pipe.Write(bytes, 0, bytes.Length);
            }
        }

        public string read(string queue)
        {
            string page = null;
            // An empty lpstat -o output means no job is pending, and pdftotext returns null while
            // the PDF is missing, so polling goes on.
            waitFor(() => run("lpstat", "-o") == "" && (page = run("pdftotext", "-layout /tmp/leapprinter/" + queue + ".pdf -")) != null);
            return page;
        }

        // Output of the command, or null when it fails.
        public static string run(string command, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(command, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process p = Process.Start(info))
            {
                // Reading to the end before WaitForExit keeps a full output pipe from stalling the
                // child.
                string result = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode == 0 ? result : null;
            }
        }

        public static void waitFor(Func<bool> done)
        {
            // The check runs up to 61 times with 500 ms sleeps between checks, so waitFor gives up
            // after about 30 seconds with a TimeoutException.
            for (int i = 0; !done(); i++)
            {
                if (i == 60)
                {
                    throw new TimeoutException();
                }
                Thread.Sleep(500);
            }
        }

        public void Dispose()
        {
            if (!program.HasExited)
            {
                program.Kill();
            }
            program.WaitForExit();
        }
    }
}
