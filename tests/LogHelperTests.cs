/*
 * Points the static LogHelper at a fresh temporary folder, then checks two things. First, each
 * level writes its own dated file of timestamped lines. Second, an exception thrown by an
 * OnRevData handler is logged to the Error file while the server keeps delivering later data.
 */
using System;
using System.IO;
using Xunit;

namespace PELRIFEN.SerialPort.Tests
{
    /// <summary>
    /// LogPath 与 LogFielPrefix 是静态的，设置它们的测试都在这一个类中
    /// </summary>
    public class LogHelperTests
    {
        /// <summary>
        /// Each instance gets its own random folder, and xUnit builds a new instance per test, so
        /// the constructor repoints LogPath before every test.
        /// </summary>
        private string _Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "Logs") + Path.DirectorySeparatorChar;

        public LogHelperTests()
        {
            LogHelper.LogPath = _Dir;
            LogHelper.LogFielPrefix = "Robot_";
        }

        private string LogText(string level)
        {
            // An empty string comes back while the file does not exist yet, so polling conditions
            // can run before anything is logged.
            string file = _Dir + "Robot_" + level + "_" + DateTime.Now.ToString("yyyyMMdd") + ".Log";
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        [Fact]
        public void WriteLogCreatesDailyFilePerLevel()
        {
            LogHelper.WriteLog(LogFile.Info, "hello info");
            LogHelper.WriteLog(LogFile.Error, typeof(SerialPortServer), "boom");
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d: hello info\r\n", LogText("Info"));
            Assert.Contains(": PELRIFEN.SerialPort.SerialPortServer---------boom\r\n", LogText("Error"));
        }

        [Fact]
        public void FailingHandlerIsLoggedAndTheLoopGoesOn()
        {
            using (var pair = new SocatPair())
            using (var device = pair.OpenDevice())
            {
                var server = new SerialPortServer(pair.PortA, 9600);
                string received = null;
                server.OnRevData += data =>
                {
                    if (data == "bad\r\n")
                    {
                        throw new InvalidOperationException("handler broke");
                    }
                    received = data;
                };
                server.Run();
                // The first line makes the handler throw; the second proves the receive loop
                // survived the exception.
                device.Write("bad\r\n");
                Assert.True(SocatPair.WaitFor(() => LogText("Error").Contains("handler broke")));
                device.Write("good\r\n");
                Assert.True(SocatPair.WaitFor(() => received == "good\r\n"));
                server.Dispose("done");
            }
        }
    }
}
