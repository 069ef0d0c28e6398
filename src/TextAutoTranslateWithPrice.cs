using UnityEngine;

/// <summary>
/// Данный класс заменяет стандартный класс для отрисовки, только тут есть ещё и цена указанного предмета
/// </summary>
public class TextAutoTranslateWithPrice : TextAutoTranslate
{

	public int priceItemID; // id предмета цена которого будет отслеживаться
	public CUIStore store; // ссылка на объект, который будет отслеживать цену

	// The inherited Start writes the translation over the price, so the price is written again after it.
	new void Start()
	{
		base.Start();
		OnEnable();
	}

	private void OnEnable()
	{
		// Each time the object is enabled, the store price replaces the text in the first assigned
		// of Text, TextMeshPro or TextMesh. An empty result leaves the text unchanged.
		if ( this.store)
		{
			string res = store.GetPriceByID(this.priceItemID);

			if ( res.Length > 0 )
			{
				if (this.textComponent)
				{
					this.textComponent.text = res;
				}
				else if (this.textMeshProComponent)
				{
					this.textMeshProComponent.text = res;
				}
				else if (this.textMesh)
				{
					this.textMesh.text = res;
				}
			}
		}
	}
}
