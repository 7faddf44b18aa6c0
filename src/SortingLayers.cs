/// <summary>
/// Sorting layer names for renderers, gathered as static strings in one place.
/// </summary>
public class SortingLayers
{
	public static string DEFAULT = "Default";
	public static string BACKGROUND = "Background";
	public static string PLAYER = "Player";
	public static string ENEMIES = "Enemies";
	public static string FOREGROUND = "Foreground";
	public static string FX = "FX";
}
