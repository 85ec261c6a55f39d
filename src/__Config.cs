/// <summary>
/// Static settings: the API and media base URLs, an environment name and a maximum atlas size.
/// </summary>
public class __Config
{
    public static string apiPath = "http://192.168.1.4:3000";
    public static string mediaPath = "http://192.168.1.4:8888/media/game_of_empires";
    public static string env = "production";

    public static int MAX_ATLAS_SIZE = 1024;
}
