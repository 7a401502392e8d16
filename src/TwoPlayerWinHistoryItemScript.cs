/// <summary>
/// Row fields for one two-player win history entry, the same row as the four-player one.
/// </summary>
public class TwoPlayerWinHistoryItemScript : FourPlayerWinHistoryItemScript {
}
