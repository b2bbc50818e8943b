/*
 * Fills a Text from a flat string array that holds trunkCount entries per language, picked by the
 * current language plus an offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationTexts : MonoBehaviour
{	
	public int trunkCount;
	public Text textContent;
	public string[] localizedTexts;

    public void SetLocalizationText(int trunk1, int trunk2, string add)
    {
        textContent.text = localizedTexts[trunkCount * LanguageManager.currentLanguage + trunk1] + add;
        if (trunk2 > 0)
        {
            textContent.text += localizedTexts[trunkCount * LanguageManager.currentLanguage + trunk2];
        }        
    }
}
