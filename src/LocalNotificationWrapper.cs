/*
 * Schedules local reminders through ELAN notifications when the app loses focus, and cancels them
 * all when it regains focus. The reminders cover the pending tower and bonus research timers from
 * PurchaseManager, every pack in BonusWindow.packs, and a double-purchase period that has not yet
 * started. The notificationsCreated flag stops a quit that follows a focus loss from scheduling
 * the same set again.
 */
using UnityEngine;

class LocalNotificationWrapper : BaseBehaviour
{
    private static LocalNotificationWrapper _instance;

    public static LocalNotificationWrapper instance
    {
        get
        {
            if(null == _instance)
            {
                var go = new GameObject("LocalNotificationWrapper");
                _instance = go.AddComponent<LocalNotificationWrapper>();
            }
            return _instance;
        }
    }

    public void Init()
    {
    }


    public void Create(
        float seconds, 
        string title, 
        string message
        )
    {
        // The int cast drops fractions of a second, so 90.7 becomes a 90-second offset.
        System.DateTime dt = System.DateTime.Now + new System.TimeSpan( 0, 0, (int)seconds );
        Create( dt, title, message );
    }


    public void Create(
        System.DateTime dt,
        string title,
        string message
        )
    {
        Debug.Log( "LocalNotificationWrapper.Create " + dt.ToString() );

        ELANNotification notification = new ELANNotification();
        // Every notification uses ID 0.
        notification.ID = 0;

        notification.title = title;
        notification.message = message;

        // The target time is turned back into a whole number of seconds from now, so a time
        // already past gives zero or a negative delay.
        notification.delay = (int)(dt - System.DateTime.Now).TotalSeconds;

        notification.delayTypeTime = EnumTimeType.Seconds;
        notification.advancedNotification = true;
        notification.useSound = true;
        notification.useVibration = true;
        notification.sendOnStart = false;

        notification.send();
    }


    public void CancelAll()
    {
        ELANManager.CancelAllNotifications();
    }

    private bool notificationsCreated = false;

    void OnApplicationFocus( bool val )
    {
        if( val == true )
        {
            instance.CancelAll();
            notificationsCreated = false;
        }
        else
        {
            // Losing focus schedules the reminders immediately; the flag is set afterwards so that
            // the check at the start of OnApplicationQuit lets this call through.
            OnApplicationQuit();
            notificationsCreated = true;
        }
    }

    void OnApplicationPause( bool val )
    {
    }

    void OnApplicationQuit()
    {
        if( notificationsCreated == true )
        {
            return;
        }

        if( PurchaseManager.instance.towerDescriptor != null )
        {
            Create( PurchaseManager.instance.towerTimer, LanguageDispatcher.instance.GetString( "research_compl" ), LanguageDispatcher.instance.GetString( "tow_upgr" ) );
        }
        if( PurchaseManager.instance.bonusDescriptor != null )
        {
            string message = LanguageDispatcher.instance.GetString("tech_upgr");
            // The localized bonus name is inserted only when the text contains a {0} placeholder.
            if (message.Contains("{0}"))
            {
                message = string.Format(message, LanguageDispatcher.instance.GetString(PurchaseManager.instance.bonusDescriptor.name));
            }

            Create( PurchaseManager.instance.bonusTimer, LanguageDispatcher.instance.GetString( "research_compl" ), message );
        }
        foreach( BonusPack bp in BonusWindow.packs )
        {
            // Each pack reminder fires one hour after the pack's own seconds, so 600 gives 4200
            // seconds from now.
            Create( bp.seconds + 3600, LanguageDispatcher.instance.GetString( "bonus_title" ), LanguageDispatcher.instance.GetString( bp.textTag ) );
        }
        // doublePurchasesStartTime is compared as DateTime ticks, so this reminder is set only
        // while that start is still in the future.
        if( System.DateTime.Now.Ticks < ProfileService.instance.purchasesData.doublePurchasesStartTime )
        {
            Create( new System.DateTime( ProfileService.instance.purchasesData.doublePurchasesStartTime ), LanguageDispatcher.instance.GetString( "2x!!" ), LanguageDispatcher.instance.GetString( "double_bon" ) );
        }
    }


}
