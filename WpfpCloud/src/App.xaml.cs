/*
 * Starts the program. If a client that is already running accepts the command line, this process
 * ends at once. Otherwise it sets up, in order, the rolling log, the registry key for sync
 * folders, the language dictionaries, the sync library and the tray icon, then shows the main
 * window. startArgs and notifyIcon are static, so other code reads the command and shows balloons
 * through them. OnExit releases the tray icon and the library.
 */
using Hardcodet.Wpf.TaskbarNotification;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Util;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using WpfpCloud.Helpers;
using WpfpCloud.ViewModels;

namespace WpfpCloud
{
    public partial class App : Application
    {
        /// <summary>
        /// The command line split on '|': the verb, then its paths (e.g. AddSync|"C:\a"|"C:\b"|).
        /// </summary>
        public static string[] startArgs;
        /// <summary>
        /// Created in OnStartup. It stays null when the process ends early because another client
        /// took the command line.
        /// </summary>
        public static TaskbarIcon notifyIcon;

        /// <summary>
        /// The method is async void, so each await resumes on the UI thread. Resources, the thread
        /// culture and the tray icon are therefore all set on that thread.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // One engine and one tray icon: a client that runs already takes the command line.
            string commandLine = string.Join(" ", e.Args);
            // True means the command line was handed on, so nothing else is set up; this is why
            // OnExit guards notifyIcon with a null check.
            if (ShellExtServer.HandOn(commandLine))
            {
                Shutdown();
                return;
            }
            startArgs = ShellExtServer.Split(commandLine);

            // The log goes to <local application data>\briviTec\log.txt.
            PatternString file = new PatternString("%localappdata\\briviTec\\log.txt");
            // Lets %localappdata in the pattern expand to that special folder before Format is
            // called.
            file.AddConverter("localappdata", typeof(SpecialFolderPatternConverter));
            file.ActivateOptions();
            PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
            layout.ActivateOptions();
            // Keeps up to five old files of 10 MB each beside the current log.
            RollingFileAppender appender = new RollingFileAppender()
            {
                File = file.Format(),
                AppendToFile = true,
                MaxSizeRollBackups = 5,
                MaximumFileSize = "10MB",
                Layout = layout
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
            NotifyIconViewModel.log.Info("Start " + string.Join(" ", e.Args));

            // RegistryHelper writes only into existing keys; the context menu reads the sync
            // folders from this one.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\briviTec\\AppPFolders").Dispose();

            // Every exported language dictionary; the saved language's one is merged.
            CompositionContainer container = new CompositionContainer(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
            // Fills ImportCatalog from this assembly's exports; the language lookup below reads
            // its ResourceDictionaryList.
            container.ComposeParts(BaseModel.Instance.ImportCatalog);

            // The saved language is one of the engine's values, so it is read once it runs.
            int result = SyncWrapper.Instance.Init();
            if (result != 0)
            {
                NotifyIconViewModel.log.Error("Init " + result);
            }
            StringBuilder language = new StringBuilder(1024);
            await SyncWrapper.Instance.GetStringValue("language", language, 1024);
            var dictionaries = BaseModel.Instance.ImportCatalog.ResourceDictionaryList;
            // Falls back to en-US when no dictionary carries the saved culture, for example when
            // the value is empty. First throws if no en-US dictionary is exported.
            var dictionary = dictionaries.FirstOrDefault(d => d.Metadata["Culture"].ToString() == language.ToString())
                ?? dictionaries.First(d => d.Metadata["Culture"].ToString() == "en-US");
            Resources.MergedDictionaries.Add(dictionary.Value);
            CultureInfo culture = new CultureInfo(dictionary.Metadata["Culture"].ToString());
            // Both cultures take the chosen dictionary's tag, so formatting and the merged texts
            // agree.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            notifyIcon = new TaskbarIcon();
            notifyIcon.IconSource = new BitmapImage(new Uri("pack://application:,,,/briviTec;component/Resources/icon-ultimateEmb.ico"));
            notifyIcon.ToolTipText = "briviTec";
            NotifyIconViewModel notifyIconViewModel = new NotifyIconViewModel();
            notifyIcon.DataContext = notifyIconViewModel;
            notifyIconViewModel.UpdateMenu();
            notifyIcon.TrayMouseDoubleClick += (sender, args) => WindowHelper.Instance.ShowMainWindow();
            ShellExtServer.Start(culture.Name);

            WindowHelper.Instance.ShowMainWindow();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            notifyIcon?.Dispose();
            SyncWrapper.Instance.Dispose();
            base.OnExit(e);
        }
    }
}
