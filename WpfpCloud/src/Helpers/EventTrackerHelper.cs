/*
 * Fire-and-forget usage tracking. TrackEvent sends an event under the "Desktop" category through
 * the sync wrapper and only logs a warning when the result is not 0.
 */
using System.Text;

namespace WpfpCloud.Helpers
{
    public class EventTrackerHelper
    {
        private static EventTrackerHelper instance;

        /// <summary>
        /// Created on first read and kept for the life of the process.
        /// </summary>
        public static EventTrackerHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EventTrackerHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// Sends the user action to the backend event log; failures are only logged.
        /// </summary>
        public async void TrackEvent(string action, string label = null)
        {
            StringBuilder err = new StringBuilder(1024);
            // A null label is sent as an empty string.
            int res = await SyncWrapper.Instance.CreateBackendEvent("Desktop", action, label ?? "", err);
            if (res != 0)
            {
                ViewModels.NotifyIconViewModel.log.Warn("TrackEvent " + action + ": " + res + " " + err);
            }
        }
    }
}
