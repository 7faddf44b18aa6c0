namespace MelbeTiaTools {
	/// <summary>
	/// An achievement's id and how far it has got; the status is kept as its int in PlayerPrefs.
	/// </summary>
	public class RBAchievement {
		public enum Status { Unearned, EarnedUnsent, EarnedSentOnce, EarnedSubmitted }

		public string id { get; private set; }
		public Status status { get; private set; }

		public RBAchievement(string id, int status) {
			this.id = id;
			this.status = (Status)status;
		}

		public void MarkAchievementEarned() {
			status = Status.EarnedUnsent;
		}

		public void MarkAchievementSent() {
			status = Status.EarnedSentOnce;
		}

		public void MarkAchievementSubmitted() {
			status = Status.EarnedSubmitted;
		}

		public void SetStatus(Status newStatus) {
			status = newStatus;
		}
	}
}
