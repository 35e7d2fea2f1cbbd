/// <summary>
/// String identifiers for three leaderboards and twenty-six achievements, marked by leaderboard_
/// and achievement_ prefixes. Twenty-one of the achievements come in tiers i, ii and iii across
/// seven families: fishing carp, tilapia, catfish and arowana, plus environmentalist, monster fish
/// and bigfish. The other five stand alone, and god_of_fisher names both a leaderboard and an
/// achievement. The members are not in family or tier order, so look a constant up by name, not by
/// position. Each is a const string, so its value is compiled into every assembly that uses it, and
/// a changed ID reaches those callers only after they are rebuilt.
/// </summary>
public static class GooglePlayGameServicesConfiguration
{
	public const string leaderboard_monster_hunter = "YOUR_LEADERBOARD_MONSTER_HUNTER_ID" ;
	public const string leaderboard_god_of_fisher = "YOUR_LEADERBOARD_GOD_OF_FISHER_ID" ;
	public const string achievement_fishing_carp_ii = "YOUR_ACHIEVEMENT_FISHING_CARP_II_ID" ;
	public const string achievement_fishing_tilapia_iii = "YOUR_ACHIEVEMENT_FISHING_TILAPIA_III_ID" ;
	public const string achievement_environmentalist_i = "YOUR_ACHIEVEMENT_ENVIRONMENTALIST_I_ID" ;
	public const string achievement_pro_fisher = "YOUR_ACHIEVEMENT_PRO_FISHER_ID" ;
	public const string achievement_monster_fish_ii = "YOUR_ACHIEVEMENT_MONSTER_FISH_II_ID" ;
	public const string achievement_beginner = "YOUR_ACHIEVEMENT_BEGINNER_ID" ;
	public const string achievement_fishing_tilapia_i = "YOUR_ACHIEVEMENT_FISHING_TILAPIA_I_ID" ;
	public const string achievement_fishing_carp_iii = "YOUR_ACHIEVEMENT_FISHING_CARP_III_ID" ;
	public const string achievement_bigfish_iii = "YOUR_ACHIEVEMENT_BIGFISH_III_ID" ;
	public const string achievement_environmentalist_ii = "YOUR_ACHIEVEMENT_ENVIRONMENTALIST_II_ID" ;
	public const string achievement_fishing_catfish_ii = "YOUR_ACHIEVEMENT_FISHING_CATFISH_II_ID" ;
	public const string achievement_monster_fish_i = "YOUR_ACHIEVEMENT_MONSTER_FISH_I_ID" ;
	public const string achievement_dont_give_up = "YOUR_ACHIEVEMENT_DONT_GIVE_UP_ID" ;
	public const string achievement_environmentalist_iii = "YOUR_ACHIEVEMENT_ENVIRONMENTALIST_III_ID" ;
	public const string achievement_fishing_tilapia_ii = "YOUR_ACHIEVEMENT_FISHING_TILAPIA_II_ID" ;
	public const string achievement_bigfish_i = "YOUR_ACHIEVEMENT_BIGFISH_I_ID" ;
	public const string achievement_fishing_catfish_i = "YOUR_ACHIEVEMENT_FISHING_CATFISH_I_ID" ;
	public const string leaderboard_bigfish_king = "YOUR_LEADERBOARD_BIGFISH_KING_ID" ;
	public const string achievement_monster_fish_iii = "YOUR_ACHIEVEMENT_MONSTER_FISH_III_ID" ;
	public const string achievement_god_of_fisher = "YOUR_ACHIEVEMENT_GOD_OF_FISHER_ID" ;
	public const string achievement_fishing_arowana_i = "YOUR_ACHIEVEMENT_FISHING_AROWANA_I_ID" ;
	public const string achievement_fishing_arowana_iii = "YOUR_ACHIEVEMENT_FISHING_AROWANA_III_ID" ;
	public const string achievement_bigfish_ii = "YOUR_ACHIEVEMENT_BIGFISH_II_ID" ;
	public const string achievement_fishing_arowana_ii = "YOUR_ACHIEVEMENT_FISHING_AROWANA_II_ID" ;
	public const string achievement_fishing_catfish_iii = "YOUR_ACHIEVEMENT_FISHING_CATFISH_III_ID" ;
	public const string achievement_fishing_carp_i = "YOUR_ACHIEVEMENT_FISHING_CARP_I_ID" ;
	public const string achievement_never_give_up = "YOUR_ACHIEVEMENT_NEVER_GIVE_UP_ID" ;
}
