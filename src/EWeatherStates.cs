/// <summary>
/// none (0, no weather) is the default.
/// </summary>
public enum EWeatherStates
{
    none,
    rain
}
