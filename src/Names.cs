/// <summary>
/// Groups string constants by purpose: GUINames holds names of screens and GUI helper objects,
/// Atlas holds sprite names for medals, stars, finger prompts and service icons.
/// </summary>
public class Names
{
	public class GUINames
	{
		/// <summary>
		/// These are static strings rather than const, so they are not inlined into callers and can
		/// be reassigned at run time.
		/// </summary>
		public static string TITLE_SCREEN = "Title Screen";
		public static string READY_SCREEN = "Ready Screen";
		public static string PLAYING_SCREEN = "Playing Screen";
		public static string PAUSE_SCREEN = "Pause Screen";
		public static string GAMEOVER_SCREEN = "Game Over Screen";
		public static string BLACK_SCREEN = "Black Screen";
		public static string SPLASH_SCREEN = "Splash Screen";
		public static string CREDITS_SCREEN = "Credits Screen";
		public static string STATUS_TEXT = "Status Text";
		public static string SCREEN_FADER = "_ScreenFader";
		public static string INPUT_HANDLER = "_InputHandler";

	}
	
	public class Atlas
	{
		public static string GUI_GOLD_STAR = "gui_star_gold";
		public static string GUI_SILVER_STAR = "gui_star_silver";
		public static string GUI_BRONZE_STAR = "gui_star_bronze";
		public static string GUI_GOLD_TEXT = "gui_gold_text";
		public static string GUI_SILVER_TEXT = "gui_silver_text";
		public static string GUI_BRONZE_TEXT = "gui_bronze_text";
        public static string GUI_FINGER_HOLD = "gui_finger_hold";
        public static string GUI_FINGER_UP = "gui_finger_up";
		public static string GUI_GAMECENTER_ICON = "gui_button_gamecenter";
		public static string GUI_GOOGLE_ICON = "gui_button_gplus";
	}
}
