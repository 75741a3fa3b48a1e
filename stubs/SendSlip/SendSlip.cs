// Stand-in for the library system's staff client: writes the text file named
// on the command line into the named pipe PolReceipt, as the client does.
using System.IO;
using System.IO.Pipes;

namespace LeapPrinter
{
    public class SendSlip
    {
        public static void Main(string[] args)
        {
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", "PolReceipt", PipeDirection.Out))
            {
                pipe.Connect();
                byte[] text = File.ReadAllBytes(args[0]);
                pipe.Write(text, 0, text.Length);
            }
        }
    }
}
