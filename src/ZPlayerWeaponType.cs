/// <summary>
/// Six values numbered 0 to 5; melee is 0 and the default.
/// </summary>
public enum ZPlayerWeaponType
{
    melee,
    swordfast,
    swordlong,
    gunsimple,
    gunauto,
    gunshotgun
}
