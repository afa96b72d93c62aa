/// <summary>
/// Static master server host and port for the TCP requests; useIPV6Hack always returns false.
/// </summary>
class NetworkSettings
{
    public static string MASTER_IP = System.Environment.GetEnvironmentVariable("GAME_MASTER_IP") ?? "203.0.113.10";
    public static int MASTER_PORT = 12345;

    internal static bool useIPV6Hack()
    {
        return false;
    }

}
