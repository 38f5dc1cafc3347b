/// <summary>
/// The sound categories: GUI, game, the two ouch sounds and scream.
/// </summary>
public enum AudioType
{
    GUI_SOUND,
    GAME_SOUND,
    BOY_OUCH_SOUND,
    GIRL_OUCH_SOUND,
    SCREAM_SOUND
}
