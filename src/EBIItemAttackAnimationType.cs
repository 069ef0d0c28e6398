/// <summary>
/// HasNone is 0 and so the default attack animation value.
/// </summary>
public enum EBIItemAttackAnimationType
{
    HasNone,
    LowRightHandSwing,
    HighRightHandSwing,
    RightHandPuncture
}
