/*
 * Broadcasts progress messages with a percentage to subscribers of Progess. The value/max overload
 * updates the stored percentage before raising the event, and the message-only overload reuses the
 * last stored percentage.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace JalroRel
{
    public sealed class Info
    {
        private static Info _instance;

        public delegate void ProgressHandler(object sender, ProgressChangedEventArgs e, string progressText);
        public event ProgressHandler Progess;
        internal int EventProcess = 0;

        public ProgressChangedEventArgs progress;

        private Info()
        {
        }

        public static Info Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new Info();

                return _instance;
            }
        }

        /// <summary>
        /// A one-argument call binds to this overload rather than the one with defaults; it raises
        /// the event on a thread-pool thread, not on the caller's thread.
        /// </summary>
        public async void RaiseEvent(string message)
        {
            await Task.Run(() =>
            {
                if (Progess != null)
                    Progess(null, new ProgressChangedEventArgs(EventProcess, null), message);
            });
        }

        public void RaiseEvent(string message, int value = 0, int max = 100)
        {
            // The percentage uses integer division; e.g. value 3 and max 8 give 300 / 8 = 37. A
            // value above max, or a max of zero or less, keeps the previous EventProcess.
            if (value <= max)
            {
                if (max > 0)
                    EventProcess = (100 * value) / max;
            }

            if (Progess != null)
                Progess(null, new ProgressChangedEventArgs(EventProcess, null), message);
        }
    }
}
