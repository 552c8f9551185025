// Stand-in for the publisher SDK's services: analytics (TabTale.Analytics.IAnalyticsService,
// AnalyticsService), rate-us (TabTale.IRateUsService, RateUsService) and the device back button
// (TabTale.IBackButtonService, BackButtonService, IBackButtonListener). Analytics records and
// logs each event; the back button is fed by BaseContext's runner when the host presses Escape.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Analytics
{
    public interface IAnalyticsService
    {
        void LogEvent(string eventName, Dictionary<string, object> parameters, bool timed);
        void EndLogEvent(string eventName, Dictionary<string, object> parameters);
    }

    public class AnalyticsService : IAnalyticsService
    {
        public readonly List<string> events = new List<string>();

        public void LogEvent(string eventName, Dictionary<string, object> parameters, bool timed)
        {
            Record((timed ? "start " : "") + eventName, parameters);
        }

        public void EndLogEvent(string eventName, Dictionary<string, object> parameters)
        {
            Record("end " + eventName, parameters);
        }

        private void Record(string eventName, Dictionary<string, object> parameters)
        {
            var parts = new List<string>();
            if (parameters != null)
                foreach (var pair in parameters)
                    parts.Add(pair.Key + "=" + pair.Value);
            string line = eventName + " {" + string.Join(", ", parts) + "}";
            events.Add(line);
            Debug.Log("Analytics: " + line);
        }
    }
}

namespace TabTale
{
    public interface IRateUsService
    {
        bool NeverShow { get; }
    }

    public class RateUsService : IRateUsService
    {
        public bool NeverShow { get; set; }
    }

    public interface IBackButtonListener
    {
        // True when the press was handled; later listeners then do not see it.
        bool HandleBackButtonPress();
    }

    public interface IBackButtonService
    {
        void AddListener(IBackButtonListener listener);
        void RemoveListener(IBackButtonListener listener);
    }

    public class BackButtonService : IBackButtonService
    {
        private readonly List<IBackButtonListener> _listeners = new List<IBackButtonListener>();

        public void AddListener(IBackButtonListener listener)
        {
            _listeners.Remove(listener);
            _listeners.Add(listener);
        }

        public void RemoveListener(IBackButtonListener listener)
        {
            _listeners.Remove(listener);
        }

        // The most recently added listener is asked first, so a popup's handler wins over its scene.
        public void HandleBackButton()
        {
            Debug.Log("BackButtonService: back pressed");
            var listeners = new List<IBackButtonListener>(_listeners);
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                if (!_listeners.Contains(listeners[i]))
                    continue;
                // A destroyed view (Unity null) that did not unregister is skipped.
                object raw = listeners[i];
                if (raw is UnityEngine.Object && (UnityEngine.Object)raw == null)
                    continue;
                if (listeners[i].HandleBackButtonPress())
                    return;
            }
        }
    }
}
