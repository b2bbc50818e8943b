/*
 * Stores the chosen language index in PlayerPrefs and applies it to localized texts and button
 * label sprites. Choosing is two-step: the SelectLanguage handlers only change the pending
 * tempLang and recolour the buttons. SetLanguage then commits tempLang to currentLanguage, saves
 * it and refreshes every label. Awake loads first and then applies, so the saved choice shows from
 * the start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour {

    public static int currentLanguage;
    public static int tempLang;
    public LocalizationTexts[] localizedTexts;
    public LocalizationTexts menuBestText;
    public LocalizationTexts gameOverBestText;
    public Sprite[] btnLabels;
    public Image[] yesLabels;
    public Image[] noLabels;
    public Image[] okLabels;
    public Image cancelLabel;
    public Image notNowLabel;
    public Image[] btnImgs;
    public Text[] btnTexts;

    public Color btnSelectedColor;
    public Color btnDeselectedColor;
    public Color textSelectedColor;
    public Color textDeselectedColor;

    private void Awake()
    {
        LoadLanguage();
        SetLanguage();
    }

    // Use this for initialization
    public void LoadLanguage()
    {
        currentLanguage = PlayerPrefs.GetInt("CurrentLanguage");
        // A missing key reads as 0, and negative values are raised to 0 so the sprite indexing
        // stays in range.
        if (currentLanguage < 1)
        {
            currentLanguage = 0;
        }
        tempLang = currentLanguage;
        UpdateButtons();
    }
	
    public void SetLanguage()
    {
        currentLanguage = tempLang;
        PlayerPrefs.SetInt("CurrentLanguage", currentLanguage);

        for (int i = 0; i < localizedTexts.Length; i++)
        {
            localizedTexts[i].SetLocalizationText(0, -1, string.Empty);
        }
        for (int i = 0; i < yesLabels.Length; i++)
        {
            // btnLabels holds five sprites per language in the order yes, no, ok, cancel, not now.
            // Language 2 uses entries 10 to 14, so the array needs five entries for every
            // selectable language.
            yesLabels[i].sprite = btnLabels[currentLanguage * 5];
        }
        for (int i = 0; i < noLabels.Length; i++)
        {
            noLabels[i].sprite = btnLabels[currentLanguage * 5 + 1];
        }
        for (int i = 0; i < okLabels.Length; i++)
        {
            okLabels[i].sprite = btnLabels[currentLanguage * 5 + 2];
        }
        cancelLabel.sprite = btnLabels[currentLanguage * 5 + 3];
        notNowLabel.sprite = btnLabels[currentLanguage * 5 + 4];

        menuBestText.SetLocalizationText(0, -1, SceneManager.hiScore.ToString());
        gameOverBestText.SetLocalizationText(0, -1, SceneManager.hiScore.ToString());
    }

    /// <summary>
    /// Highlights only the button whose index equals tempLang. btnTexts must be at least as long as
    /// btnImgs.
    /// </summary>
    private void UpdateButtons()
    {
        for (int i = 0; i < btnImgs.Length; i++)
        {
            if (i == tempLang)
            {
                btnImgs[i].color = btnSelectedColor;
                btnTexts[i].color = textSelectedColor;
            }
            else
            {
                btnImgs[i].color = btnDeselectedColor;
                btnTexts[i].color = textDeselectedColor;
            }
        }
    }

    /// <summary>
    /// Fixed-index handlers for languages 0 to 13. They neither save nor apply; SetLanguage does
    /// that.
    /// </summary>
    public void SelectLanguage00()
    {
        tempLang = 0;
        UpdateButtons();
    }
    public void SelectLanguage01()
    {
        tempLang = 1;
        UpdateButtons();
    }
    public void SelectLanguage02()
    {
        tempLang = 2;
        UpdateButtons();
    }
    public void SelectLanguage03()
    {
        tempLang = 3;
        UpdateButtons();
    }
    public void SelectLanguage04()
    {
        tempLang = 4;
        UpdateButtons();
    }
    public void SelectLanguage05()
    {
        tempLang = 5;
        UpdateButtons();
    }
    public void SelectLanguage06()
    {
        tempLang = 6;
        UpdateButtons();
    }
    public void SelectLanguage07()
    {
        tempLang = 7;
        UpdateButtons();
    }
    public void SelectLanguage08()
    {
        tempLang = 8;
        UpdateButtons();
    }
    public void SelectLanguage09()
    {
        tempLang = 9;
        UpdateButtons();
    }
    public void SelectLanguage10()
    {
        tempLang = 10;
        UpdateButtons();
    }
    public void SelectLanguage11()
    {
        tempLang = 11;
        UpdateButtons();
    }
    public void SelectLanguage12()
    {
        tempLang = 12;
        UpdateButtons();
    }
    public void SelectLanguage13()
    {
        tempLang = 13;
        UpdateButtons();
    }
}
