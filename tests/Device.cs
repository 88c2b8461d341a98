using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace beldadex
{
    /// <summary>Runs stubs/device.py at Link while the test holds it; Param points Comm at it.</summary>
    class Device : IDisposable
    {
        public const string Link = "/dev/ttyUSB9";
        // Identity, then the reading block: 123.45g, point 2, new unit 4 ("g"), flags Stable and OK.
        public const string Model1XX = "0x2000=0 0x2001=100 0=0 1=12345 2=0 3=10 4=5 5=0 6=1000 7=51 8=0x8065 9=0 10=2 11=4 12=0x24";
        // 1.23456 in range 0 ("0.00001V").
        public const string Model010 = "0x2000=0 0x2001=0 0=1 1=0xE240 2=0 3=10 4=5 5=0 6=1000 7=51 8=0x65 9=0 10=0 11=0 12=0";

        private readonly Process process;

        public Device(string registers)
        {
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/device.py");
            process = Process.Start(new ProcessStartInfo("python3", script + " " + Link + " 1 " + registers) { UseShellExecute = false });
            for (int i = 0; i < 100 && !File.Exists(Link); i++) {
                Thread.Sleep(50);
            }
            Param.Port = Link;
            Param.Baud = 9600;
            Param.Parity = 0;
            Param.Addr = 1;
        }

        public void Dispose()
        {
            Comm.ClosePort();
            process.Kill();
            process.WaitForExit();
            File.Delete(Link);
        }
    }
}
