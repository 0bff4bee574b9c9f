/*
 * Sends a heartbeat through an NBSession about once a minute on a timer thread and keeps the
 * outcome as a status that other code reads through static members. One instance is created on
 * first use, under the same _locker that guards status writes in the callback and in stop(). Run
 * arms the timer to fire at once. Stop disarms it and sets Stopped, and a tick that is already
 * running does not overwrite that. NBSessionHelper reads IsRunning to decide how to retry an
 * expired login.
 */
using System;

using RALRITIA.Common;

using System.Threading;

namespace RALRITIA.Connection
{
    public sealed class HeartBeatLoop : IDisposable
    {
        private static HeartBeatLoop _instance = null;
        private static object _locker = new object();

        /// <summary>
        /// 状态
        /// </summary>
        public enum HeartBeatStatus
        {
            Stopped,
            OnLine,
            Dropped,
            Connecting
        }

        /// <summary>
        /// 发送心跳
        /// </summary>
        public static void Run()
        {
            HeartBeatLoop.Instance.start();
        }

        /// <summary>
        /// Every status except Stopped counts as running, so Dropped and Connecting also return
        /// true.
        /// </summary>
        public static bool IsRunning()
        {
            return HeartBeatLoop.Instance.Status != HeartBeatStatus.Stopped;
        }

        public static void Stop()
        {
            HeartBeatLoop.Instance.stop();
        }

        public static HeartBeatStatus LastStatus
        {
            get { return HeartBeatLoop.Instance.Status; }
        }

        private static HeartBeatLoop Instance
        {
            get
            {
                lock (_locker)
                {
                    if (_instance == null)
                    {
                        _instance = new HeartBeatLoop();
                    }

                    return _instance;
                }
            }
        }

        const int Period = 60000;
        private HeartBeatStatus _status;
        private Timer _timer;
        private INBSession _session;

        private HeartBeatStatus Status
        {
            get { return this._status; }
            set
            {
                this._status = value;
                Logger.Default.DebugFormat("心跳状态更新：{0}", this._status);
            }
        }
        private HeartBeatLoop()
        {
            // The timer is created disarmed (due time Infinite); start() arms it with a first
            // delay of 0 ms and a period of 60000 ms.
            this._timer = new Timer(sendRequest, null, Timeout.Infinite, Period);
            this._session = new NBSession();
        }

        private void sendRequest(object sender)
        {
            // A callback already queued when stop() ran exits here. One already past this check
            // sets Status only under the lock and not once stop() has set Stopped.
            if (this.Status == HeartBeatStatus.Stopped) return;

            try
            {
                lock (_locker) { if (this.Status == HeartBeatStatus.Stopped) return; Status = HeartBeatStatus.Connecting; }
                // HeartBeat runs outside the lock, so a slow call does not block Stop, IsRunning
                // or LastStatus, which all take _locker through Instance.
                bool heartBeatStatus = _session.HeartBeat();
                lock (_locker) if (this.Status != HeartBeatStatus.Stopped) Status = heartBeatStatus ? HeartBeatStatus.OnLine : HeartBeatStatus.Dropped;
            }
            catch (Exception ex)
            {
                lock (_locker) if (this.Status != HeartBeatStatus.Stopped) Status = HeartBeatStatus.Dropped;
                Logger.Default.Error(ex);
            }
        }

        private void start()
        {
            // Calling Run again while running resets the status to Connecting and restarts the
            // period from 0.
            Status = HeartBeatStatus.Connecting;
            _timer.Change(0, Period);
        }

        private void stop()
        {
            // The timer is disarmed before Stopped is written under the lock, so a tick that is
            // running finds Stopped at its next locked write and leaves it.
            _timer.Change(Timeout.Infinite, Period);
            lock (_locker) Status = HeartBeatStatus.Stopped;
        }

        private bool disposedValue = false;

        /// <summary>
        /// Stops and disposes the timer once; later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this._timer != null)
                    {
                        this.stop();
                        this._timer.Dispose();
                    }
                }
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
