/// <summary>
/// Marks the managers that run a minigame's screens. Nothing calls through it.
/// </summary>
public interface IMinigameManager {
}
