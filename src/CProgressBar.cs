/*
 * Sizes a bar's width in proportion to currentValue over baseValue and can label it as a percent
 * or as "current / base". For example, width 300, base 200 and current 50 give width 75 and "25.0
 * %".
 */
using UnityEngine;
using UnityEngine.UI;

public class CProgressBar : MonoBehaviour {

	public RectTransform progressRect;
	public float rectBaseWidth;
	public float rectBaseHeight;
	public Text progressCounter;

	public float progressValue = -1;

	public bool showPercents = true;

	public void SetProgress(float baseValue, float currentValue){
		progressValue = (100.0f / rectBaseWidth) * ((rectBaseWidth / baseValue) * currentValue);
		this.progressRect.sizeDelta = new Vector2( (rectBaseWidth / baseValue) * (currentValue), rectBaseHeight );
		if(progressCounter){
			if(showPercents)
				progressCounter.text = progressValue.ToString("F1") + " %";
			else
				progressCounter.text = currentValue.ToString("F1") + " / " + baseValue;
		}
	}

	public void SetProgress(float percent){
		SetProgress(100.0f, percent);
	}
}
