/*
 * Target device platform; iOS is the zero default.
 */
namespace com.torvinex.wolf.config
{
	public enum DevicePlatform
	{
		iOS = 0,
		Android = 1
	}
}
