using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ContextMenuHandler.Tests
{
    /// <summary>
    /// Plays the client's part for a test: its registry values, its answers on briviTecPipe (one
    /// server for the whole run), and an AppPath that records how it was started.
    /// </summary>
    static class Shell
    {
        public static readonly string Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cmh-" + Guid.NewGuid().ToString("N"))).FullName;
        public static readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
        public static Func<string, string> Answer = request => "false";
        /// <summary>
        /// Sends each answer in two pieces, the second a moment after the first.
        /// </summary>
        public static bool Split;
        static readonly string launches = Path.Combine(Root, "launches.log");
        static Thread server;

        /// <summary>
        /// Seeds the client's values and clears what earlier tests recorded. The sync drive is a
        /// folder named "P:" in the working directory, as the extension cuts two characters off.
        /// </summary>
        public static void Client(string logged = "True", string allFolders = "", string remoteFolders = "")
        {
            Directory.SetCurrentDirectory(Root);
            var recorder = Path.Combine(Root, "client.sh");
            File.WriteAllText(recorder, "#!/bin/sh\necho \"$@\" >> '" + launches + "'\n");
            File.Delete(launches);
            using (var chmod = System.Diagnostics.Process.Start("chmod", "+x " + recorder)) { chmod.WaitForExit(); }
            using (var key = Registry.CurrentUser.CreateSubKey("Software\\briviTec"))
            {
                key.SetValue("ShellExt", "True");
                key.SetValue("SyncDrive", "P:");
                key.SetValue("Logged", logged);
                key.SetValue("lang", "en");
                key.SetValue("AppPath", recorder);
            }
            using (var key = Registry.CurrentUser.CreateSubKey("Software\\briviTec\\AppPFolders"))
            {
                key.SetValue("AllFolders", allFolders);
                key.SetValue("Folders", allFolders);
                key.SetValue("RemoteFolders", remoteFolders);
            }
            while (Requests.TryDequeue(out _)) { }
            Answer = request => "false";
            Split = false;
            if (server == null)
            {
                server = new Thread(Serve) { IsBackground = true };
                server.Start();
            }
        }

        public static string Item(string relative, bool folder = false)
        {
            var path = Path.Combine(Root, relative);
            if (folder)
            {
                Directory.CreateDirectory(path);
            }
            else
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "");
            }
            return relative.StartsWith("P:") ? relative : path;
        }

        public static ContextMenuStrip Menu(params string[] paths)
        {
            return new ContextMenuExtension().QueryContextMenu(paths);
        }

        /// <summary>
        /// The menu as text: items by ';', sub-items in brackets.
        /// </summary>
        public static string Tree(ToolStripItemCollection items)
        {
            return string.Join(";", items.OfType<ToolStripMenuItem>().Select(i =>
                i.Text + (i.DropDownItems.Count > 0 ? "[" + Tree(i.DropDownItems) + "]" : "")));
        }

        public static void Click(ContextMenuStrip menu, params string[] texts)
        {
            var items = menu.Items;
            ToolStripMenuItem item = null;
            foreach (var text in texts)
            {
                item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                items = item.DropDownItems;
            }
            item.PerformClick();
        }

        /// <summary>
        /// The requests the pipe received that are not questions about the selection.
        /// </summary>
        public static string[] Commands()
        {
            return Requests.Where(r => !r.StartsWith("GetIsCrypto|") && !r.StartsWith("CheckAnyCryptoItem|") && !r.StartsWith("CheckExt|")).ToArray();
        }

        public static string Launched()
        {
            for (var i = 0; i < 50 && !File.Exists(launches); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(100);
            return File.Exists(launches) ? File.ReadAllText(launches).Trim() : "";
        }

        static void Serve()
        {
            // The next instance is opened before the answered one closes: under Mono a client
            // that connects in between would be reset.
            var pipe = new NamedPipeServerStream("briviTecPipe", PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
            while (true)
            {
                pipe.WaitForConnection();
                var request = Encoding.UTF8.GetString(Read(pipe, BitConverter.ToInt32(Read(pipe, 4), 0)));
                Requests.Enqueue(request);
                var reply = Encoding.UTF8.GetBytes(Answer(request));
                pipe.Write(BitConverter.GetBytes(reply.Length), 0, 4);
                var first = Split ? reply.Length / 2 : reply.Length;
                pipe.Write(reply, 0, first);
                pipe.Flush();
                if (Split)
                {
                    Thread.Sleep(200);
                    pipe.Write(reply, first, reply.Length - first);
                    pipe.Flush();
                }
                var next = new NamedPipeServerStream("briviTecPipe", PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                pipe.Dispose();
                pipe = next;
            }
        }

        static byte[] Read(Stream stream, int count)
        {
            var bytes = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = stream.Read(bytes, read, count - read);
                if (n == 0) break;
            }
            return bytes;
        }
    }
}
