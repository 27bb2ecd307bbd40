/*
 * Keeps one app-wide lifecycle object that holds an active flag and drives a repeating two-second
 * timer. OnStart sets the flag and creates the timer, and OnSleep and OnResume switch both the
 * flag and the timer. OnStart therefore has to run first, or the other two would dereference a
 * null timer. Each tick runs on a thread-pool thread and reads the shared flag through Instance.
 */
using System;
using System.Timers;
using System.Threading;
using Newtonsoft.Json;

using AppCore;

namespace AppCore
{
    public sealed class Base
    {
        private static System.Timers.Timer aTimer;
        private static Base _instance;

        #region Constructors
        private Base()
        {
        }

        /// <summary>
        /// Creates the single instance on first read, and later reads return the same object.
        /// </summary>
        public static Base Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Base();
                }

                return _instance;
            }
        }
        #endregion

        public bool IsActive { get; set; }

        public void OnStart()
        {
            IsActive = true;

            //Setze den Timer
            SetTimer();
            Logging.Instance.LogDebug("OnStart()");

        }

        public void OnSleep()
        {
            IsActive = false;
            aTimer.Enabled = false;
            Logging.Instance.LogDebug("OnSleep()");
        }

        public void OnResume()
        {
            IsActive = true;
            aTimer.Enabled = true;
            Logging.Instance.LogDebug("OnResume()");
        }

        /// <summary>
        /// AutoReset makes Elapsed fire every 2000 ms until Enabled is cleared again.
        /// </summary>
        private static void SetTimer()
        {
            Logging.Instance.LogDebug("SetTimer()");

            // Create a timer with a 2000 miliseconds interval.
            aTimer = new System.Timers.Timer(2000);
            // Hook up the Elapsed event for the timer. 
            aTimer.Elapsed += OnTimedEvent;
            aTimer.AutoReset = true;
            aTimer.Enabled = true;

        }

        /// <summary>
        /// Exceptions are caught and logged here, so none escape from the timer callback.
        /// </summary>
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            try
            {
                if (Instance.IsActive)
                {

                }
            }
            catch(Exception ex)
            {
                Logging.Instance.LogError("Exeption at OnTimedEvent(): " + ex.Message);
            }

        }

        public Logging Logging
        {
            get
            {
                return Logging.Instance;
            }
        }


    }
}
