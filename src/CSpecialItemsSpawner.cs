/*
 * Puts a fresh copy of an item into a container, ignoring its storage block. The copy is built
 * from the collection's template for item.id, takes this spawner's textNote and count, and then
 * goes through CorrectItem for subclass changes. SpawnItem acts only while the world object's
 * stringVarible02 is empty, while ReSpawnItem skips that check. Both need worldObject, container
 * and a passing CouldSpawnItem.
 */
using UnityEngine;

public class CSpecialItemsSpawner : MonoBehaviour
{
	public BIItem item;
	public BITemContainer container;
	public CWorldObjectBase worldObject;

	public void SpawnItem(){
		if(worldObject && container){
			if(worldObject.parameters.stringVarible02.Length == 0){
				if(CouldSpawnItem()){
					BIItem copiedItem = new BIItem();
					copiedItem.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(item.id));
					copiedItem.textNote = item.textNote;
					copiedItem.count = item.count;
					CorrectItem(copiedItem);
					container.PutItemIgnoreStorageBlock(copiedItem);
				}
			}
		}
	}

	public void ReSpawnItem(){
		if(worldObject && container && CouldSpawnItem()){
			BIItem copiedItem = new BIItem();
			copiedItem.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(item.id));
			copiedItem.textNote = item.textNote;
			copiedItem.count = item.count;
			CorrectItem(copiedItem);
			container.PutItemIgnoreStorageBlock(copiedItem);
		}
	}

	public virtual void CorrectItem(BIItem item){ // Если мы хотим так или иначе настроить определенный объект, перед его возвращением - мы можем вернуть по ссылке

	}

	public virtual bool CouldSpawnItem(){
		return true;
	}
}
