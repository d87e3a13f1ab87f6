/// <summary>
/// Holds string constants for achievement and leaderboard IDs, one per entry, grouped by prefix as
/// achievement_ or leaderboard_; each value is a fixed uppercase identifier string and, being
/// const, is compiled into any code that refers to it.
/// </summary>
public static class GPGSIds
{
    public const string achievement_welcome = "ACHIEVEMENT_WELCOME_ID";
    public const string achievement_low_intermediate = "ACHIEVEMENT_LOW_INTERMEDIATE_ID";
    public const string achievement_beginner_level = "ACHIEVEMENT_BEGINNER_LEVEL_ID";
    public const string achievement_share = "ACHIEVEMENT_SHARE_ID";
    public const string achievement_preintermediate = "ACHIEVEMENT_PREINTERMEDIATE_ID";
    public const string achievement_powerman = "ACHIEVEMENT_POWERMAN_ID";
    public const string achievement_sponsor = "ACHIEVEMENT_SPONSOR_ID";
    public const string achievement_login = "ACHIEVEMENT_LOGIN_ID";
    public const string leaderboard_beststage = "LEADERBOARD_BESTSTAGE_ID";
    public const string achievement_elementary_level = "ACHIEVEMENT_ELEMENTARY_LEVEL_ID";
}
