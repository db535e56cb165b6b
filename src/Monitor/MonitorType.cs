/*
 * Enumerates five monitor kinds, numbered 0 to 4 in declared order.
 */
namespace Monitor
{
	public enum MonitorType
	{
		Image,
		Barcode,
		Custom,
		Hack,
		Intro
	}
}
