/*
 * An enumeration of easing kinds whose only member is Linear.
 */
namespace Valratra.Utils
{
	public enum Easing
	{
		Linear
	}
}
