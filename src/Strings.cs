/// <summary>
/// Collects app-wide text and store links, formatting the links from the bundle identifier,
/// publisher names, app name and App Store app ID when the class is first used. APP_URL and
/// MINIGAMES_URL point at the Google Play variants.
/// </summary>
public class Strings 
{
	public static string APP_NAME = "Mini Fish";
	public static string APP_NAME_STRIPPED = "minifish";

	public static string PUBLISHER_NAME = "Sample Studio Games, LLC";
	public static string PUBLISHER_NAME_STRIPPED = "melbetiagamesllc";
	
	public static string BUNDLE_IDENTIFIER = "com.melbetiagames.minifish";
	
	public static string CONNECTING_TO_PLAY = "Connecting to Google Play";
	public static string CONNECTING_TO_GAME_CENTER = "Connecting to Game Center";
	
	public static string SCORE_UNIT = "m";
	
	public static string MELBETIA_URL = "http://www.melbetiagames.example";
	public const string MELBETIA_INSERT_SUBDOMAIN = "http://{0}.melbetiagames.example";

	/// <summary>
	/// Static initializers run in textual order, so these must stay below the fields they read;
	/// moved above them, the formatted part would come out empty.
	/// </summary>
	public static string APP_URL_GOOGLE_PLAY = string.Format("market://details?id={0}", BUNDLE_IDENTIFIER);
	public static string APP_URL_APP_STORE = string.Format("itms-apps://itunes.apple.com/app/id{0}?mt=8", GameServiceIDs.AppStore.AppId);
	public static string MICROSITE_URL = string.Format("http://{0}.melbetiagames.example", APP_NAME_STRIPPED);
	
	public static string MINIGAMES_URL_GOOGLE_PLAY = string.Format("market://search?q=pub:{0}", PUBLISHER_NAME);
	public static string MINIGAMES_URL_APP_STORE = string.Format("itms-apps://itunes.com/apps/{0}", PUBLISHER_NAME_STRIPPED);
	public static string MINIGAMES_URL_WEBSITE = string.Format("http://{0}.melbetiagames.example", "minigames");
	
	public static string APP_URL = APP_URL_GOOGLE_PLAY;
	public static string MINIGAMES_URL = MINIGAMES_URL_GOOGLE_PLAY;
	
}
