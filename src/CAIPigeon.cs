/// <summary>
/// A bird, hit through CDamageResender on its colliders. At zero health the kill experience is
/// given and it is removed from the world.
/// </summary>
public class CAIPigeon : CAIBase
{
    public void TakeDamage(CDamage damage)
    {
        if (isDead)
        {
            return;
        }
        parameters.health -= damage.damage;
        if (parameters.health <= 0)
        {
            isDead = true;
            parameters.destroyNeeded = true;
            CGameManager.manager.playerStats.AddExperience(experienceForKill);
            gameObject.SetActive(false);
        }
    }
}
