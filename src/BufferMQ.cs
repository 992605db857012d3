/*
 * Reassembles a stream of text fragments into complete messages. Each Enqueue joins the new
 * fragment to the leftover text and moves everything up to and including the last CR LF onto a
 * queue as one entry. The remainder is kept for the next call. DeQueue hands entries back in order
 * and returns an empty string when none are waiting.
 */
using System.Text;
using System.Collections.Generic;

namespace PELRIFEN.SerialPort
{
    /// <summary>
    /// 消息队列
    /// </summary>
    public class BufferMQ<T>
    {
        /// <summary>
        /// 字符串的换行标识符
        /// </summary>
        private string splite = "\r\n";
        /// <summary>
        /// 数据缓存器
        /// </summary>
        private StringBuilder _Buffer = new StringBuilder();
        private Queue<string> _MQ = new Queue<string>();

        /// <summary>
        /// Enqueue
        /// </summary>
        /// <param name="data"></param>
        public void Enqueue(T data)
        {
            lock (this)
            {
                string typeStr = typeof(T).FullName;

                if (typeof(string).FullName == typeStr)
                {
                    string tData = data as string;
                    // Example: buffered "AB" plus "C", CR LF, "DE" queues "ABC" with its CR LF and
                    // leaves "DE" buffered. Several terminators arriving in one chunk stay
                    // together as a single queued entry.
                    string str = _Buffer.ToString() + tData;
                    _Buffer.Clear();
                    if (str.LastIndexOf(splite) == -1)
                    {
                        _Buffer.Append(str);
                        return;
                    }
                    _MQ.Enqueue(str.Substring(0, str.LastIndexOf(splite) + splite.Length));
                    _Buffer.Append(str.Substring(str.LastIndexOf(splite) + splite.Length));
                    return;
                }
            }
        }


        /// <summary>
        /// DeQueue，将对以进行List移除
        /// </summary>
        /// <returns></returns>
        public string DeQueue()
        {
            lock (this)
            {
                if (_MQ.Count > 0)
                {
                    return _MQ.Dequeue();
                }
                return "";
            }
        }


        /// <summary>
        /// 队列中的消息数量
        /// </summary>
        public int QueueCount
        {
            get
            {
                return _MQ.Count;
            }
        }
    }
}
