/// <summary>
/// The older toast entry point; it shows its messages through Toast.Show, which needs no setup.
/// </summary>
public class ToastMessage
{
    public static readonly ToastMessage Instance = new ToastMessage();

    public void Init()
    {
    }

    public void showToastOnUiThread(string message)
    {
        Toast.Show(message);
    }
}
