/// <summary>
/// Holds the AppWarp API key and secret key as compile-time string constants.
/// </summary>
public class GameConstants 
{

    public const string appWarpApiKey = "YOUR_APPWARP_API_KEY";

    public const string appWarpSecretKey = "YOUR_APPWARP_SECRET_KEY";
}
