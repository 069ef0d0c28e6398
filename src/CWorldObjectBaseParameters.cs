using System;

/// <summary>
/// The saved state of a CWorldObjectBase. The numbered fields mean what each object type makes of
/// them (model variation, lit fire, garden stage, dialogue JSON...).
/// </summary>
[Serializable]
public class CWorldObjectBaseParameters
{
    public float health;
    /// <summary>
    /// Level time (Time.timeSinceLevelLoad) of the last update, for catching up on enable.
    /// </summary>
    public float time;
    public bool armed;
    public bool destroyNeeded;
    /// <summary>
    /// Model index.
    /// </summary>
    public int type;
    public int intVarible01;
    public int intVarible02;
    public int intVarible03;
    public float floatVarible02;
    public bool boolVarible01;
    public bool boolVarible02;
    public string stringVarible01 = string.Empty;
    public string stringVarible02 = string.Empty;
    /// <summary>
    /// Creatures of another type are enemies.
    /// </summary>
    public int creatureType;
    public EPlayer_WeaponType currentWeaponType;
    public EPlayer_AttackType currentAttackType;
    public CPlayerMovementType movementType;
    /// <summary>
    /// Chest content, slot by slot, kept by CChestContainer.UpdateParametersContainer.
    /// </summary>
    public BIITemShort[] containerContent;
}
