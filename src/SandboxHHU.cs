/*
 * On Start, marks the market as the current scene and sets Language.DE through the Soomla
 * LanguageManager.
 */
using UnityEngine;
using Entity = Soomla.Store.Entity;


using LanguageManager = Soomla.Localization.LanguageManager;
using Store = Soomla.Store.SoomlaStore;

public class SandboxHHU : MonoBehaviour
{

    void Start()
    {

       Scenes.Current = Scene.MARKET;
       Soomla.Localization.LanguageManager.GetInstance().SetLanguage(Language.DE);

    }

    void StartDelayed()
    {


    }
}
