/// <summary>
/// Four values numbered 0 to 3; melee is 0 and the default.
/// </summary>
public enum EPlayer_WeaponType
{
    melee,
    sword,
    gun_manual,
    gun_automatic
}
