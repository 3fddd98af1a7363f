/// <summary>
/// One score row from the score server: the player's id, global and weekly scores, and the next
/// weekly reset in Unix seconds.
/// </summary>
public class FBScoreModel {
	public long id;
	public int scoreGlobal;
	public int scoreWeek;
	public long nextReset;
}
