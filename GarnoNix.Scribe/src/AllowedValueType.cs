/*
 * Names the kinds of value allowed (number, boolean or any) with fixed integer codes.
 */
namespace GarnoNix.Scribe
{
	public enum AllowedValueType
	{
		Number = 0,
		Boolean = 1,
		Any = 2,
	}
}
