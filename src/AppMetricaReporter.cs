/*
 * A MonoBehaviour with reporting calls for quests, crafting, building, new games, skins, store
 * visits, zombie kills and deaths; every method body is empty, so each call returns without
 * effect.
 */
using UnityEngine;

public class AppMetricaReporter : MonoBehaviour
{
	public void ReportQuestStart(int id, bool app2topReport = false)
	{
	}
	public void ReportQuestComplete(int id, bool app2topReport = false)
	{
	}
	public void ReportCraft(int id, bool app2topReport = false)
	{
	}
	public void ReportBuild(int id)
	{
	}
	public void Report(string what)
	{
	}
	public void ReportNewGame()
	{
	}
	
	public void ReportSkinSelected(int id)
	{
	}

	public void ReportStoreOpened()
	{
	}

    public void ZombieKilled()
    {
    }

    public void ReportDeath(int daysAlive, int food, int water, bool nighttime)
    {
    }
}
