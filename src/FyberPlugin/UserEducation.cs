/*
 * Lists the education levels a user profile can report, including other and none.
 */
namespace FyberPlugin
{
	public enum UserEducation
	{
		other,
		none,
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate
	}
}
