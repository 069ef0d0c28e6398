/*
 * Holds one hit: its amount, the GameObject that sent it, and an EDamageType.
 */
using UnityEngine;

public class CDamage {
    public GameObject sender;
    public float damage;
    public EDamageType type;

    /// <summary>
    /// The sender stays null here, and the type defaults to normal, as in the two-argument
    /// constructor.
    /// </summary>
    public CDamage(float dmg) {
        this.damage = dmg;
        this.type = EDamageType.normal;
        this.sender = null;
    }

    public CDamage(float dmg, GameObject se) {
        this.damage = dmg;
        this.sender = se;
        this.type = EDamageType.normal;
    }

    public CDamage(float dmg, GameObject se, EDamageType ty) {
        this.damage = dmg;
        this.sender = se;
        this.type = ty;
    }
}
