/*
 * Lists the marital status values a user profile can report.
 */
namespace FyberPlugin
{
	public enum UserMaritalStatus
	{
		single,
		relationship,
		married,
		divorced,
		engaged
	}
}
