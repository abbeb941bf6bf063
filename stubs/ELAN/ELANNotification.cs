// Stand-in for the ELAN local-notification plug-in's ELANNotification: a notification the device would show after a delay; send schedules it with ELANManager.
public class ELANNotification
{
	public int ID;
	public string title;
	public string message;
	public int delay;
	public EnumTimeType delayTypeTime;
	public bool advancedNotification;
	public bool useSound;
	public bool useVibration;
	public bool sendOnStart;

	public void send()
	{
		ELANManager.Schedule(this);
	}
}
