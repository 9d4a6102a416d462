/*
 * Shows the language settings popup with a translated title. waitAndHide is a coroutine that waits
 * the given number of seconds, then closes through hideInitiated so signalOnClose listeners still
 * run.
 */
using UnityEngine;
using System.Collections;

public class LanguageSettingPopUp : PopUp {
    [HeaderAttribute("LanguageSettingPopUp config")]
    public OneLanguageButton defaultLanguage;

    private void Start()
    {
        title = Translation._("Language");
    }

    public static void createPopUp(GameScene parent)
    {
        openPopUp<LanguageSettingPopUp>(parent, "LanguageSettingPopUp",
            delegate(LanguageSettingPopUp popup) {
                popup.init();
            });
    }

    public IEnumerator waitAndHide(float time)
    {
        yield return new WaitForSeconds(time);
        hideInitiated();
    }

    private void init()
    {
    }
}
