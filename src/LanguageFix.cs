/*
 * Shows a UI sprite in a language-specific variant, adding "_CH" to its sprite name for Chinese
 * and removing it for English. It works only on sprites whose atlas name contains "Language"; on
 * any other object it removes itself. The sprite stays hidden until the first Update that applies
 * the language. The ResetLanguage notification clears languageFix so the next Update applies the
 * current language again.
 */
using UnityEngine;
using System;

public class LanguageFix : MonoBehaviour
{
    protected bool languageFix = false;
    private UISprite sprite;
    private UIAtlas atlas;
    /// <summary>
    /// 0 until the sprite is first shown; it is set to 1 so that enabling happens only once.
    /// </summary>
    private int i = 0;

    void Awake()
    {
        sprite = gameObject.GetComponent<UISprite>();
        if (sprite != null)
        {
            if (sprite.atlas.name.ToString().Contains("Language"))
            {
                sprite.enabled = false;
                atlas = sprite.atlas;
                NotificationCenter.DefaultCenter().AddObserver(this, "ResetLanguage");
            }
            else { Destroy(this); }
        }
        else { Destroy(this); }
    }

    void Update()
    {
        // Runs once per reset, and only after the language manager exists.
        if (atlas != null && atlas.name.ToString().Contains("Language") && HRLanguageManager.GetInstance() != null && !languageFix)
        {
            UIButton button = this.gameObject.GetComponent<UIButton> ();
            if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.Chinese)
            {
                if (!sprite.spriteName.Contains("_CH"))
                {
                    // For example, "Start" becomes "Start_CH". The Contains check prevents adding
                    // the suffix twice.
                    sprite.spriteName = sprite.spriteName + "_CH";
                    if (button != null){
                        button.hoverSprite = button.hoverSprite + "_CH";
                        // The pressed sprite is copied from the hover sprite, and the normal
                        // sprite follows the sprite itself.
                        button.pressedSprite = button.hoverSprite;
                        button.normalSprite = sprite.spriteName;       
                    }
                }
            }
            else if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.English)
            {
                if (sprite.spriteName.Contains("_CH"))
                {
                    sprite.spriteName = sprite.spriteName.Replace("_CH", string.Empty);
                    if(button != null){
                        button.hoverSprite = button.hoverSprite.Replace("_CH", string.Empty);
                        button.pressedSprite = button.hoverSprite;
                        button.normalSprite = sprite.spriteName;
                    }
                }
            }
            if (atlas.name.ToString().Contains("Language"))
            {            
                sprite.PMakePixelPerfect();
                if(sprite.spriteName == "Logo"){
                    // Only the sprite named Logo is scaled to 0.8.
                    sprite.transform.localScale = new Vector3(0.8f,0.8f,1);
                }
            }
            languageFix = true;
            if (i == 0)
            {
                i = 1;
                sprite.enabled = true;
            }
        }
    }

    /// <summary>
    /// Handler for the ResetLanguage notification registered in Awake.
    /// </summary>
    private void ResetLanguage()
    { languageFix = false; }
}
