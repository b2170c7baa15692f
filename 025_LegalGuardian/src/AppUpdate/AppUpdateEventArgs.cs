/*
 * Event data for AppUpdater.AppUpdateEvent; it carries an event type that is fixed at
 * construction.
 */
using System;

namespace Legal.Guardian.AppUpdate
{
    public class AppUpdateEventArgs : EventArgs
    {
        private AppUpdateEventType mEventType;

        public AppUpdateEventArgs(AppUpdateEventType eType)
        {
            mEventType = eType;
        }

        public AppUpdateEventType EventType
        {
            get { return mEventType; }
        }
    }
}
