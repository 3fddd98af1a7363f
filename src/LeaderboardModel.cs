/*
 * One leaderboard entry with id, name, rank, score and avatar; Name defaults to "-".
 */
using UnityEngine;

public class LeaderboardModel {
	public string Id;
	public string Name;
	public int Rank;
	public int Score;
	public Texture2D avatar;
	
	public LeaderboardModel(){
		Name = "-";
	}
}
