/*
 * Lists the ethnicity values a user profile can report, including other.
 */
namespace FyberPlugin
{
	public enum UserEthnicity
	{
		asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
		other
	}
}
