// Stand-in for the sign-in plug-in: a local platform that signs the player in when asked, answers
// on a later frame as the service does, and keeps what the leaderboards and achievements receive.
// The host can have the next sign-in declined and can sign the player out.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public sealed class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }

		bool declineNext;

		/// <summary>
		/// The best score that each leaderboard received.
		/// </summary>
		public readonly Dictionary<string, long> leaderboards = new Dictionary<string, long>();
		/// <summary>
		/// The progress that each achievement received.
		/// </summary>
		public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		public bool authenticated { get; private set; }

		public ILocalUser localUser {
			get { return this; }
		}

		/// <summary>
		/// Makes a new platform the active one.
		/// </summary>
		public static PlayGamesPlatform Activate() {
			Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}

		public void DeclineNextSignIn() {
			declineNext = true;
		}

		public void SignOut() {
			authenticated = false;
		}

		public void Authenticate(Action<bool> callback) {
			Engine.NextFrame(() => {
				authenticated = !declineNext;
				declineNext = false;
				callback(authenticated);
			});
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			if (authenticated) {
				leaderboards[board] = Math.Max(score, leaderboards.TryGetValue(board, out long best) ? best : long.MinValue);
			}
			callback(authenticated);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			if (authenticated) {
				achievements[achievementID] = progress;
			}
			callback(authenticated);
		}

		public void ShowLeaderboardUI() {
			foreach (KeyValuePair<string, long> board in leaderboards) {
				Console.WriteLine("Leaderboard " + board.Key + ": " + board.Value);
			}
		}

		public void ShowAchievementsUI() {
			foreach (KeyValuePair<string, double> achievement in achievements) {
				Console.WriteLine("Achievement " + achievement.Key + ": " + achievement.Value + "%");
			}
		}
	}
}
