/*
 * Runs a server on the port named by args[0] at 9600 baud, printing its events and writing each
 * stdin line until input ends.
 */
using System;
using PELRIFEN.SerialPort;

//示例：打开命令行指定的串口（9600），打印收到的数据，把标准输入的每一行写入串口
var server = new SerialPortServer(args[0], 9600);
server.OnRunning += () => Console.WriteLine("running");
server.OnRevData += data => Console.Write("received: " + data);
server.OnClosed += reason => Console.WriteLine("closed: " + reason);
server.Run();

string line;
while ((line = Console.ReadLine()) != null)
{
    server.Write(line);
}
server.Dispose("end of input");
