/*
 * Lists the gender values a user profile can report, including other.
 */
namespace FyberPlugin
{
	public enum UserGender
	{
		male,
		female,
		other
	}
}
