// Stand-in for the ELAN local-notification plug-in's EnumTimeType: the unit of a notification's delay.
public enum EnumTimeType
{
	Seconds
}
