/*
 * Keeps one shared timer that uploads the same heartbeat analytics event shortly after Start and
 * then repeatedly, on thread-pool threads, until the process ends.
 */
using System.Threading;

namespace RALRITIA.UI.Analytics
{
    public class AnalyticsHeartbeat
    {
        private System.Threading.Timer _timer;
        private static AnalyticsHeartbeat _instance = null;

        public static AnalyticsHeartbeat Instance {
            get
            {
                if (_instance == null)
                {
                    _instance = new AnalyticsHeartbeat();
                }
                return _instance;
            }
        }
        /// <summary>
        /// One event object is built with the instance and reused for every upload.
        /// </summary>
        EventAnalyticsItem _event = new EventAnalyticsItem("会话管理", "心跳","", 0);
        private AnalyticsHeartbeat()
        {
           
        }

        private void Handler(object state)
        {
            _event.UploadSync();
        }

        /// <summary>
        /// Start the timer right now
        /// </summary>
        public void Start()
        {
            if (_timer == null)
            {
                // A due time of 1 ms fires almost at once, and a period of 270000 ms repeats every
                // 4.5 minutes. The null check makes later Start calls do nothing.
                _timer = new System.Threading.Timer(Handler, null, 1, 270000);
            }
        }


    }
}
