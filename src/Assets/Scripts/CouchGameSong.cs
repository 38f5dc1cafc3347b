/// <summary>
/// One value per music track the game can play.
/// </summary>
public enum CouchGameSong
{
    LORVEZA_CALVENO_JAM,
    RENVOZA,
    CONGRATS
}
