/// <summary>
/// Holds string constants for five achievement identifiers and one leaderboard identifier, so
/// calling code can refer to these game service entries by constant name instead of repeating
/// literal strings.
/// </summary>
public static class GPGSIds {
    public const string achievement_achievements4_not_available_yet = "YOUR_ACHIEVEMENT_4_ID";
    public const string achievement_achievements3_not_available_yet = "YOUR_ACHIEVEMENT_3_ID";
    public const string achievement_achievements2_not_available_yet = "YOUR_ACHIEVEMENT_2_ID";
    public const string achievement_achievements5_not_available_yet = "YOUR_ACHIEVEMENT_5_ID";
    public const string leaderboard_best_players = "YOUR_LEADERBOARD_ID";
    public const string achievement_achievements_not_available_yet = "YOUR_ACHIEVEMENT_1_ID";
}
