/// <summary>
/// The older title screen's statics, answered by the scripts that now do the work: the
/// vs-computer choice in ComputerPlayConfig and the name and balance on HomeScript.
/// </summary>
public class TitleScreen
{
    public static readonly TitleScreen Instance = new TitleScreen();

    public static int LocalColor => ComputerPlayConfig.Color;

    public static int NoOfPlayer => ComputerPlayConfig.NumberOfPlayers;

    /// <summary>
    /// Nothing changes it, so it stays AI: GameManager's other seats are played by the computer.
    /// </summary>
    public static GameMode GameMode;

    public void RefreshData()
    {
        HomeScript.instance.Balance.text = CurrentUser.Balance.ToString();
    }

    public void SetUserName()
    {
        HomeScript.instance.DisplayName.text = GameDefaults.FULLNAME;
    }
}

public enum GameMode
{
    AI,
    PassAndPlay
}
