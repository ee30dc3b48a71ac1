/*
 * Lists the sexual orientation values a user profile can report, including unknown.
 */
namespace FyberPlugin
{
	public enum UserSexualOrientation
	{
		straight,
		bisexual,
		gay,
		unknown
	}
}
