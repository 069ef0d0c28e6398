using UnityEngine;

/// <summary>
/// A building placed by the player, tagged "BuildableItem". It is hit by the player and by
/// creatures, and shows its builder-mode objects while the player builds.
/// </summary>
public class CBuildableItem : CWorldObjectBase
{
    public GameObject[] builderModeObjects = new GameObject[0];

    /// <summary>
    /// At zero health it is marked for destruction, hidden and navigation is rebuilt.
    /// </summary>
    public void TakeDamage(CDamage damage)
    {
        parameters.health -= damage.damage;
        if (parameters.health <= 0)
        {
            parameters.destroyNeeded = true;
            gameObject.SetActive(false);
            CGameManager.manager.world.UpdateNavigation();
        }
    }

    public void InBuilderMode(bool isInBm)
    {
        foreach (GameObject builderModeObject in builderModeObjects)
        {
            builderModeObject.SetActive(isInBm);
        }
    }
}
