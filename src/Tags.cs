/// <summary>
/// Tag names compared against collider tags, such as the player check.
/// </summary>
public class Tags {
	public static string PLAYER = "Player";
	public static string OBSTACLE = "Obstacle";
	public static string FOOD = "Food";
}
