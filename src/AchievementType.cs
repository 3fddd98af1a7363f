/// <summary>
/// Achievement indices of the Achievement.cs table, passed to Achievement.Unlock and Increment.
/// </summary>
public static class AchievementType {
	public const int CREDIT = 0;
	public const int SKIP = 26;
}
