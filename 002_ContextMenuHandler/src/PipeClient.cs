using System;
using System.IO.Pipes;
using System.Text;

namespace ContextMenuHandler
{
    class PipeClient
    {
        /// <summary>
        /// Wire format in both directions: 4-byte little-endian length, then that many UTF-8 bytes.
        /// Only a connect or IO timeout yields ""; other exceptions reach the caller. The stream is
        /// never disposed.
        /// </summary>
        public string Send(string SendStr, string PipeName, int TimeOut = 1000)
        {
            try
            {
                var pipeClient = new NamedPipeClientStream(
                        ".",
                        PipeName,
                        PipeDirection.InOut,
                        PipeOptions.Asynchronous);

                pipeClient.Connect(TimeOut);

                var mesBytes = Encoding.Unicode.GetBytes(SendStr);
                // The round trip through UTF-16 is equivalent to Encoding.UTF8.GetBytes(SendStr);
                // e.g. "é" becomes 2 bytes, so len counts bytes, not characters.
                var utf8Bytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, mesBytes);
                var len = (utf8Bytes.Length);
                pipeClient.Write(BitConverter.GetBytes(len), 0, 4);

                pipeClient.Write(utf8Bytes, 0, utf8Bytes.Length);

                byte[] bytes = new byte[4];
                // A single Read may return fewer bytes than asked for; a short read leaves the
                // rest of the buffer zeroed and the reply cut short.
                pipeClient.Read(bytes, 0, 4);
                var numBytesLength = BitConverter.ToInt32(bytes, 0);
                var numBytes = new byte[numBytesLength];
                pipeClient.Read(numBytes, 0, numBytesLength);

                var uniBytes = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, numBytes);
                var resultStr = Encoding.Unicode.GetString(uniBytes, 0, uniBytes.Length);

                
                return resultStr;
            }
            catch (TimeoutException)
            {
                return "";
            }
        }

        /// <summary>
        /// Nothing in the shown code calls this callback.
        /// </summary>
        private void AsyncSend(IAsyncResult iar)
        {
            try
            {
                NamedPipeClientStream pipeClient = (NamedPipeClientStream)iar.AsyncState;
                pipeClient.EndWrite(iar);
                pipeClient.Flush();
                pipeClient.Close();
                pipeClient.Dispose();
            }
            catch (Exception)
            {
                // do nothing
            }
        }
    }
}
