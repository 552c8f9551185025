/*
 * Execute runs three notification steps in a fixed order: cleaning existing local notifications,
 * registering, then initialising with the flag that asks for old ones to be cancelled.
 */
using strange.extensions.command.impl;


namespace TabTale.Zenmenia
{
    public class RequestGeneralLocalNotificationCommand : Command
    {
        public override void Execute()
        {
            Retain();
            CleanLocalNotifications();
            RegisterNotification();
            InitLocalNotifications(true);
            Release();
        }
        public void RegisterNotification() {

        }
        public void InitLocalNotifications(bool pCancelAllOldOnes)
        {
        
        }
        public void CleanLocalNotifications() 
        {

        }
        
    }
    public class RequestGeneralLocalNotificationSignal : strange.extensions.signal.impl.Signal
    {

    }
}
