// Stand-in for the desktop client, not a rebuild of it: publishes the values the context-menu
// extension reads under HKCU\Software\briviTec, answers its questions on the briviTecPipe named
// pipe from a small state file, and records every request and every launch in one log file.
using Microsoft.Win32;
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ClientStandIn
{
    class Program
    {
        private static readonly string[] launchVerbs =
        {
            "AddSync|", "AddBackUp|", "RemoveSync|", "AddRemoteSync|", "RemoveRemoteSync|", "AddShare|", "CopyRequest|"
        };

        static void Main(string[] args)
        {
            // Started by the extension as AppPath: record the call and exit.
            if (args.Length > 0 && launchVerbs.Any(v => args[0].StartsWith(v)))
            {
                Log("launch " + string.Join(" ", args));
                return;
            }

            var state = new ClientState(args.Length > 0 ? args[0] : "client-state.txt");
            Publish(state);
            Serve(state);
        }

        private static void Publish(ClientState state)
        {
            using (var key = Registry.CurrentUser.CreateSubKey("Software\\briviTec"))
            {
                key.SetValue("ShellExt", "True");
                key.SetValue("SyncDrive", state.Get("SyncDrive"));
                key.SetValue("Logged", state.Get("Logged", "False"));
                key.SetValue("lang", state.Get("lang", "en"));
                key.SetValue("AppPath", Assembly.GetEntryAssembly().Location);
            }

            using (var key = Registry.CurrentUser.CreateSubKey("Software\\briviTec\\AppPFolders"))
            {
                key.SetValue("AllFolders", state.Get("AllFolders"));
                key.SetValue("Folders", state.Get("Folders"));
                key.SetValue("RemoteFolders", state.Get("RemoteFolders"));
            }
        }

        /// <summary>
        /// One request per connection, answered in turn: a 4-byte little-endian length and that
        /// many UTF-8 bytes in each direction, as the extension's PipeClient sends and reads them.
        /// The next pipe instance is opened before the answered one is closed, so the pipe never
        /// goes away between requests (under Mono a client connecting in that gap is reset).
        /// </summary>
        private static void Serve(ClientState state)
        {
            var server = new NamedPipeServerStream("briviTecPipe", PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
            Console.WriteLine("briviTecPipe ready");

            while (true)
            {
                server.WaitForConnection();
                var next = new NamedPipeServerStream("briviTecPipe", PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);

                using (server)
                {
                    try
                    {
                        var request = Encoding.UTF8.GetString(ReadFully(server, BitConverter.ToInt32(ReadFully(server, 4), 0)));
                        var reply = state.Answer(request);
                        Log("pipe " + request + " => " + reply);

                        var replyBytes = Encoding.UTF8.GetBytes(reply);
                        server.Write(BitConverter.GetBytes(replyBytes.Length), 0, 4);
                        server.Write(replyBytes, 0, replyBytes.Length);
                        server.Flush();

                        // On Windows closing the server end may drop a reply not yet read; Unix
                        // sockets keep it, and there WaitForPipeDrain is not supported.
                        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        {
                            server.WaitForPipeDrain();
                        }
                    }
                    catch (IOException ex)
                    {
                        Log("pipe error " + ex.Message);
                    }
                }

                server = next;
            }
        }

        private static byte[] ReadFully(Stream stream, int count)
        {
            var buffer = new byte[count];
            var read = 0;

            while (read < count)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new EndOfStreamException("pipe closed after " + read + " of " + count + " bytes");
                }
                read += n;
            }

            return buffer;
        }

        private static void Log(string line)
        {
            var path = Environment.GetEnvironmentVariable("CLIENT_STANDIN_LOG");
            File.AppendAllText(string.IsNullOrEmpty(path) ? "client-standin.log" : path,
                DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
        }
    }
}
