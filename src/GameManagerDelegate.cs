/*
 * The app's startup hook. onInit starts crash reporting, sets on-screen keyboard input, makes
 * English the supported and active locale, starts analytics with a key chosen by debug mode, logs
 * every cutscene played, and adds a debug button that grants all items. getLoadingSceneName
 * supplies the loading scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Shared;

public class GameManagerDelegate : Shared.GameManagerDelegate
{
    public override void onInit()
    {
        CrashlyticsManager.StartCrashlytics();
        handleKeyboardInput();
        
        Singleton<TextManager>.Instance.addSupportedLocales(TextManager.EnglishLocale);
        Singleton<TextManager>.Instance.setLocale(TextManager.EnglishLocale);
        
        initAnalytics();
        
        // Each played cutscene is logged under its GameObject name.
        SingletonBehavior<CutsceneManager>.Instance.OnPlayCutscene += delegate(CinemaDirector.Cutscene cutscene) {
            FlurryAnalytics.LogEvent(AppText.Analytics_Cutscene_View, AppText.Analytics_Cutscene_View_Name, cutscene.name);
        };
        
        SingletonBehavior<DebugManager>.Instance.setDebugButton("Get All Items", giveAllItems);
    }
    
    private void handleKeyboardInput()
    {
        List<string> manufacturersToIgnore = new List<string> {
            "LGE Nexus 5"
        };
        
        // The keyboard's input field is hidden on every device model except those listed. On "LGE
        // Nexus 5", hideInput is false.
        TouchScreenKeyboard.hideInput = !manufacturersToIgnore.Contains(SystemInfo.deviceModel);
    }
    
    private void giveAllItems()
    {
        MainGame.PlayerStatus playerStatus = Shared.SingletonBehavior<MainGame.PlayerStatus>.Instance;
        
        // Every chronicle key and every information key is added to the inventory, each with the
        // same false flag.
        foreach(string key in InventoryMenu.InventoryMenuUi.GetOrderedChronicles()) {
            playerStatus.addInventoryItem(key, false);
        }
        
        foreach(string key in InventoryMenu.InventoryMenuUi.GetOrderedInformation()) {
            playerStatus.addInventoryItem(key, false);
        }
    }
    
    private void initAnalytics()
    {
        string key;
        
        // Debug builds report under a separate analytics key from release builds.
        if(SingletonBehavior<DebugManager>.Instance.IsDebug)
        {
            key = "FLURRY_DEBUG_API_KEY";
        }
        else
        {
            key = "FLURRY_RELEASE_API_KEY";
        }
        
        FlurryAnalytics.StartSession(key, true);
    }
    
    public override string getLoadingSceneName()
    {
        return AppText.Scene_LoadingScreen.ToString();
    }
}
