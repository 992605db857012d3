/*
 * Starts socat to link two pseudo-terminals in a temporary folder and waits until both links
 * appear. It hands out the second end as an opened 9600-baud device port and offers a polling
 * helper. On Dispose it kills socat and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace PELRIFEN.SerialPort.Tests
{
    /// <summary>
    /// socat 虚拟串口对：ttyA 给 SerialPortServer，ttyB 由普通 SerialPort 扮演设备
    /// </summary>
    public class SocatPair : IDisposable
    {
        private string _Dir = Directory.CreateTempSubdirectory("socat").FullName;
        private Process _Process;

        public string PortA { get { return Path.Combine(_Dir, "ttyA"); } }
        public string PortB { get { return Path.Combine(_Dir, "ttyB"); } }

        public SocatPair()
        {
            // raw,echo=0 passes bytes unchanged without echoing them back, and link= places
            // symbolic links at PortA and PortB.
            _Process = Process.Start("socat", string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", PortA, PortB));
            Assert.True(WaitFor(() => File.Exists(PortA) && File.Exists(PortB)), "socat made no pair");
        }

        /// <summary>
        /// 打开设备端
        /// </summary>
        public System.IO.Ports.SerialPort OpenDevice()
        {
            var device = new System.IO.Ports.SerialPort(PortB, 9600);
            device.Open();
            return device;
        }

        /// <summary>
        /// 轮询等待条件成立
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Gives up after 20 seconds, checking every 50 ms; callers assert on the result.
                if (watch.ElapsedMilliseconds > 20000)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        public void Dispose()
        {
            _Process.Kill();
            // Waits for socat to exit before the folder holding its links is removed.
            _Process.WaitForExit();
            Directory.Delete(_Dir, true);
        }
    }
}
