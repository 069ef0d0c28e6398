/*
 * Merges incoming quest stories into this list by id, overwriting matching entries in place and
 * appending unmatched ones to an enlarged array.
 */
#define TRACE
using System;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class JSONQuestData
{
	public JSONQuestDataItem[] stories;

	//gluing old and new data together
	public void UpdateData(JSONQuestData data)
	{
		bool found = false;
		// Number of incoming items without a matching id; it sets how far the array grows.
		int changes = 0;

		foreach (JSONQuestDataItem item in data.stories)
		{
			found = false;
			foreach (JSONQuestDataItem qItem in this.stories)
			{
				if (item.id.Equals(qItem.id))
				{
					found = true;
					qItem.CopyOnlyValuesFrom(item);
				}
			}
			if (!found)
			{
				changes++;
			}
		}

		//add values not in questdata
		if (changes > 0)
		{
			JSONQuestDataItem[] save = this.stories;
			stories = new JSONQuestDataItem[save.Length + changes];
			for (int i = 0; i < stories.Length; i++)
			{
				stories[i] = new JSONQuestDataItem();
			}
			for (int i = 0; i < save.Length; i++)
			{
				stories[i].CopyOnlyValuesFrom(save[i]);
			}

			// Now the write index: with 3 old entries and 2 new ones, the new ones fill slots 3
			// and 4.
			changes = save.Length;
			foreach (JSONQuestDataItem item in data.stories)
			{
				found = false;
				foreach (JSONQuestDataItem qItem in this.stories)
				{
					if (item.id.Equals(qItem.id))
					{
						found = true;
					}
				}
				if (!found)
				{
					stories[changes].CopyOnlyValuesFrom(item);
					changes++;
				}
			}
		}
	}
}
