/*
 * Applies a gathering hit with the given weapon item, first to the nearest gatherable object ahead
 * of the player and, only if that lands nothing, to every tagged buildable in the same area.
 * Damage depends on whether the weapon's gathering group matches the tool the object needs. The
 * impact event is raised once when anything was hit.
 */
using UnityEngine;
using UnityEngine.Events;

namespace dalvinia
{
    public class Player_Gathering : MonoBehaviour
    {
        public GameObject modelObject;

        private int gatheringLayerMask;
        private int buildingLayerMask;

        public UnityEvent eventAttackImpact;

        private void Awake()
        {
            gatheringLayerMask = LayerMask.GetMask("Gatherable");
            buildingLayerMask = LayerMask.GetMask("Building");
        }

        public void Gathering(BIItem weapon)
        {
            if (weapon == null)
            {
                return;
            }

            float damage = 20;
            damage = weapon.damageGathering;

            // A weapon with 0 gathering damage deals 10.
            if (damage == 0)
                damage = 10;

            bool impactproc = false;

            // range is twice the distance multiplier and the sphere radius doubles it again, so
            // multiplier 1 gives radius 4, centred 1 up and 2 along the model's forward.
            float range = 2 * weapon.attackDistanceMultiplyer;


            Collider[] allOverlappingColliders = Physics.OverlapSphere(transform.position + Vector3.up * 1 + modelObject.transform.forward * 2, range * 2, gatheringLayerMask);

            GameObject go = null;
            float dist = 999;
            foreach (var col in allOverlappingColliders)
            {
                CGatherableObject gat = col.gameObject.GetComponent<CGatherableObject>();
                if (gat != null)
                {
                    // Nearness is measured from this object's position, not from the sphere
                    // centre; only the single closest gatherable is hit.
                    if (Vector3.Distance(col.transform.position, transform.position) < dist)
                    {
                        go = col.gameObject;
                        dist = Vector3.Distance(col.transform.position, transform.position);
                    }
                }
            }

            if (go != null)
            {
                CGatherableObject gat = go.GetComponent<CGatherableObject>();
                if (gat != null && gat.parameters.health > 0)
                {
                    // Matching tool: full damage and the normal sound. Object needing an axe but
                    // hit with something else: full damage with the wrong-tool sound. Any other
                    // mismatch: a tenth of the damage, so 20 becomes 2.
                    if (gat.toolNeeded == weapon.itemGatheringGroup)
                    {
                        gat.PlayImpactSound();
                        gat.TakeDamage(new CDamage(Mathf.RoundToInt(damage)));
                        impactproc = true;
                    }
                    else if (gat.toolNeeded == EBIItemGatheringGroup.Axe)
                    {
                        gat.PlayWrongImpactSound();
                        gat.TakeDamage(new CDamage(Mathf.RoundToInt(damage)));
                        impactproc = true;
                    }
                    else
                    {
                        gat.PlayWrongImpactSound();
                        gat.TakeDamage(new CDamage(Mathf.RoundToInt(damage /10)));
                        impactproc = true;
                    }
                }
                else
                {
                    // A gatherable whose health is 0 or below gets TakeDamage by message instead,
                    // and this still counts as an impact.
                    go.SendMessage("TakeDamage", new CDamage(Mathf.RoundToInt(damage)));
                    impactproc = true;
                }
            }



            if (impactproc == false)
            {
                // Only objects tagged BuildableItem on the Building layer are damaged, each with
                // this object as the source.
                allOverlappingColliders = Physics.OverlapSphere(transform.position + Vector3.up * 1 + modelObject.transform.forward * 2, range * 2, buildingLayerMask);
                foreach (var col in allOverlappingColliders)
                {
                    if (col.gameObject.CompareTag("BuildableItem"))
                    {
                        impactproc = true;
                        col.SendMessage("TakeDamage", new CDamage(Mathf.RoundToInt(damage), gameObject));
                    }
                }
            }



            if (impactproc)
            {
                eventAttackImpact.Invoke();
            }
        }
    }
}
