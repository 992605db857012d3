/*
 * Drives SerialPortServer against a socat pseudo-terminal pair built anew for each test and torn
 * down in Dispose. The tests cover opening by name or on a caller's port, line-based delivery of
 * received data, and writing a line to the device. They also cover closing with a reason, which
 * happens both on Dispose and when the port cannot be opened.
 */
using System.Collections.Concurrent;
using System.Linq;
using Xunit;

namespace PELRIFEN.SerialPort.Tests
{
    public class SerialPortServerTests : System.IDisposable
    {
        private SocatPair _Pair = new SocatPair();
        private ConcurrentQueue<string> _Received = new ConcurrentQueue<string>();

        /// <summary>
        /// The handler is attached before Run so no data arriving right after opening is missed.
        /// </summary>
        private SerialPortServer Start(SerialPortServer server)
        {
            server.OnRevData += data => _Received.Enqueue(data);
            server.Run();
            return server;
        }

        [Fact]
        public void RunOpensThePortAndFiresOnRunning()
        {
            var server = new SerialPortServer(_Pair.PortA, 9600);
            bool running = false;
            server.OnRunning += () => running = true;
            server.Run();
            Assert.True(running);
            Assert.True(server.IsActive);
            server.Dispose("done");
        }

        [Fact]
        public void ReceivedDataArrivesInWholeLines()
        {
            var server = Start(new SerialPortServer(_Pair.PortA, 9600));
            using (var device = _Pair.OpenDevice())
            {
                device.Write("line1\r\nline2\r\npa");
                // Only complete lines are handed on, so the first chunk yields one message holding
                // both lines while "pa" waits for its line end.
                Assert.True(SocatPair.WaitFor(() => _Received.Count == 1));
                device.Write("rt\r\n");
                Assert.True(SocatPair.WaitFor(() => string.Concat(_Received) == "line1\r\nline2\r\npart\r\n"));
            }
            // The exact split is checked, not just the joined text: two messages, the second
            // completed by the later chunk.
            Assert.Equal(new[] { "line1\r\nline2\r\n", "part\r\n" }, _Received.ToArray());
            server.Dispose("done");
        }

        [Fact]
        public void ServerOnCallersPortReceives()
        {
            var port = new System.IO.Ports.SerialPort(_Pair.PortA, 9600);
            var server = Start(new SerialPortServer(port));
            using (var device = _Pair.OpenDevice())
            {
                device.Write("abc\r\n");
                Assert.True(SocatPair.WaitFor(() => _Received.Contains("abc\r\n")));
            }
            server.Dispose("done");
        }

        [Fact]
        public void WriteSendsALineToTheDevice()
        {
            var server = Start(new SerialPortServer(_Pair.PortA, 9600));
            using (var device = _Pair.OpenDevice())
            {
                Assert.True(server.Write("hello"));
                string read = "";
                // ReadExisting can return the text in pieces, so reads are accumulated until the
                // newline that Write appends to "hello".
                Assert.True(SocatPair.WaitFor(() => (read += device.ReadExisting()).EndsWith("\n")));
                Assert.Equal("hello\n", read);
            }
            server.Dispose("done");
        }

        [Fact]
        public void DisposeClosesAndStopsWriting()
        {
            var server = Start(new SerialPortServer(_Pair.PortA, 9600));
            string reason = null;
            server.OnClosed += r => reason = r;
            server.Dispose("done");
            Assert.Equal("done", reason);
            Assert.False(server.IsActive);
            // Once disposed, Write returns false instead of sending.
            Assert.False(server.Write("late"));
        }

        [Fact]
        public void OpenFailureClosesWithReason()
        {
            // socat never created this path, so Open fails; the server reports that through
            // OnClosed instead of throwing out of Run.
            string name = _Pair.PortA + "-missing";
            var server = new SerialPortServer(name, 9600);
            string reason = null;
            server.OnClosed += r => reason = r;
            server.Run();
            Assert.Equal(string.Format("Open serial port \"{0}\" failure", name), reason);
            Assert.False(server.IsActive);
        }

        public void Dispose()
        {
            _Pair.Dispose();
        }
    }
}
