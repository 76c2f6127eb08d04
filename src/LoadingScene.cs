/// <summary>
/// isLoading is true while ModelDownloader works through its queue and false once it is empty.
/// </summary>
public static class LoadingScene
{
    public static bool isLoading = true;
}
