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
    /// AI when VSComputerScript.PlayBtn starts a computer game, PassAndPlay when
    /// PassAndPlayScript.StartGame starts a pass-and-play game.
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
