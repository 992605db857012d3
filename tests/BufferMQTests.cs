/*
 * Checks that BufferMQ holds text until a line end, queues all complete lines of one chunk as a
 * single message, keeps the remainder, and dequeues an empty string when empty.
 */
using Xunit;

namespace PELRIFEN.SerialPort.Tests
{
    public class BufferMQTests
    {
        [Fact]
        public void HoldsDataUntilLineEndAndQueuesLinesAsOneMessage()
        {
            var mq = new BufferMQ<string>();
            mq.Enqueue("li");
            Assert.Equal(0, mq.QueueCount);
            mq.Enqueue("ne1\r\nline2\r\npa");
            Assert.Equal(1, mq.QueueCount);
            mq.Enqueue("rt");
            Assert.Equal("line1\r\nline2\r\n", mq.DeQueue());
            Assert.Equal(0, mq.QueueCount);
            Assert.Equal("", mq.DeQueue());
            mq.Enqueue("\r\n");
            Assert.Equal("part\r\n", mq.DeQueue());
        }
    }
}
