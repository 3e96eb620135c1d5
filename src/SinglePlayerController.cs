/// <summary>
/// Whether the race is played offline (training): true until Connect reaches the master server.
/// </summary>
public static class SinglePlayerController
{
    public static bool isOffline = true;
}
