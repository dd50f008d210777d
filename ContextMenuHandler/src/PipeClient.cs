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
        /// disposed on every path.
        /// </summary>
        public string Send(string SendStr, string PipeName, int TimeOut = 1000)
        {
            try
            {
                using (var pipeClient = new NamedPipeClientStream(
                        ".",
                        PipeName,
                        PipeDirection.InOut,
                        PipeOptions.Asynchronous))
                {
                    pipeClient.Connect(TimeOut);

                    var mesBytes = Encoding.Unicode.GetBytes(SendStr);
                    // The round trip through UTF-16 is equivalent to Encoding.UTF8.GetBytes(SendStr);
                    // e.g. "é" becomes 2 bytes, so len counts bytes, not characters.
                    var utf8Bytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, mesBytes);
                    var len = (utf8Bytes.Length);
                    pipeClient.Write(BitConverter.GetBytes(len), 0, 4);

                    pipeClient.Write(utf8Bytes, 0, utf8Bytes.Length);

                    byte[] bytes = new byte[4];
                    // A single Read may return fewer bytes than asked for, so each part is read until
                    // it is whole or the pipe ends.
                    for (int read = 0, n = 1; read < 4 && n > 0; read += n)
                        n = pipeClient.Read(bytes, read, 4 - read);
                    var replyLength = BitConverter.ToInt32(bytes, 0);
                    var replyBytes = new byte[replyLength];
                    for (int read = 0, n = 1; read < replyLength && n > 0; read += n)
                        n = pipeClient.Read(replyBytes, read, replyLength - read);

                    var uniBytes = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, replyBytes);
                    return Encoding.Unicode.GetString(uniBytes, 0, uniBytes.Length);
                }
            }
            catch (TimeoutException)
            {
                return "";
            }
        }

        /// <summary>
        /// Nothing in the project calls this callback.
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
