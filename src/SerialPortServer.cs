/*
 * Wraps a serial port so that received text is delivered as whole CR LF terminated chunks on a
 * background task. The port's DataReceived handler reads whatever has arrived and feeds it into a
 * BufferMQ, which holds partial text until a terminator appears. The task started by Run polls
 * that queue and raises OnRevData for each chunk. IsActive links the pieces: Run sets it after
 * opening the port, and Dispose clears it, stopping both the handler and the polling loop before
 * the port is closed and OnClosed fires. Handlers should be attached before Run, since OnRunning
 * is raised inside it.
 */
using System;
using System.Reflection;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PELRIFEN.SerialPort
{
    public class SerialPortServer
    {
        private System.IO.Ports.SerialPort _SerialPort;

        /// <summary>
        /// 缓存消息队列
        /// </summary>
        private BufferMQ<string> _BufferMQ = new BufferMQ<string>();
        public Task _Task;

        public bool IsActive { get; private set; }

        public event Action OnRunning;
        public event Action<string> OnClosed;
        public event Action<string> OnRevData;

        public SerialPortServer(System.IO.Ports.SerialPort serialPort)
        {
            _SerialPort = serialPort;
            _SerialPort.DataReceived += new SerialDataReceivedEventHandler(_SerialPort_DataReceived);
        }

        public SerialPortServer(string portName, int baudRate)
        {
            _SerialPort = new System.IO.Ports.SerialPort();
            _SerialPort.PortName = portName;
            _SerialPort.BaudRate = baudRate;
            // ReadExisting decodes received bytes as ASCII, and reads and writes time out after
            // one second.
            _SerialPort.Encoding = Encoding.ASCII;
            _SerialPort.ReadTimeout = 1000;
            _SerialPort.WriteTimeout = 1000;
            _SerialPort.DataReceived += new SerialDataReceivedEventHandler(_SerialPort_DataReceived);
        }

        //开始监听串口数据
        public void Run()
        {
            try
            {
                _SerialPort.Open();
            }
            catch (Exception)
            {
                // A failed open, such as a port that is already in use, goes through Dispose.
                // OnClosed then reports this reason, and the wrapped port is disposed.
                Dispose(string.Format("Open serial port \"{0}\" failure", _SerialPort.PortName));
                //如果对于串口是占用状态则Open会报错
                return;
            }

            if (_SerialPort.IsOpen)
            {
                IsActive = true;

                if (OnRunning != null)
                {
                    OnRunning();
                }

                _Task = new Task(() =>
                {
                    while (IsActive)
                    {
                        try
                        {
                            string data = _BufferMQ.DeQueue();
                            if (data != "")
                            {
                                if (OnRevData != null)
                                {
                                    // OnRevData runs on the task's thread, not on the port's event
                                    // thread. An exception thrown by a handler is logged, and the
                                    // loop keeps going.
                                    OnRevData(data);
                                }
                                // The loop pauses briefly after each delivered chunk and for one
                                // second when the queue is empty. After an idle spell, a new chunk
                                // may wait up to a second before OnRevData sees it.
                                Thread.Sleep(10);
                            }
                            else
                            {
                                Thread.Sleep(1000);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog(LogFile.Error, MethodBase.GetCurrentMethod().DeclaringType, ex.StackTrace + ex.Message);
                        }
                    }
                });
                _Task.Start();
            }

        }


        private void _SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                lock (this)
                {
                    // Data that arrives while the server is inactive is left unread in the port.
                    if (!IsActive)
                    {
                        return;
                    }
                    if (_SerialPort.IsOpen)
                    {
                        string data = _SerialPort.ReadExisting();
                        if (data != "")
                        {
                            _BufferMQ.Enqueue(data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogFile.Error, MethodBase.GetCurrentMethod().DeclaringType, ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// 主动向串口写入数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Write(string data)
        {
            try
            {
                if (!IsActive)
                {
                    return false;
                }
                if (_SerialPort.IsOpen)
                {
                    // WriteLine appends the port's NewLine value after data.
                    _SerialPort.WriteLine(data);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogFile.Error, MethodBase.GetCurrentMethod().DeclaringType, ex.StackTrace + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 关闭摧毁串口
        /// </summary>
        /// <param name="closeReason"></param>
        public void Dispose(string closeReason)
        {
            try
            {
                // Clearing the flag first makes the polling loop exit on its next check and makes
                // the receive handler ignore further data.
                IsActive = false;
                if (_SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                }
                _SerialPort.Dispose();

                if (OnClosed != null)
                {
                    OnClosed(closeReason);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogFile.Error, MethodBase.GetCurrentMethod().DeclaringType, ex.StackTrace + ex.Message);
            }
        }
    }
}
