/*
 * Lists the two network connection kinds a user profile can report.
 */
namespace FyberPlugin
{
	public enum UserConnection
	{
		wifi,
		three_g
	}
}
