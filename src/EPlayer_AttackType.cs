/// <summary>
/// Five values numbered 0 to 4; punch is 0 and the default.
/// </summary>
public enum EPlayer_AttackType
{
    punch,
    swing_fast,
    swing_medium,
    swing_high,
    backstab
}
