/*
 * Splash screen loader: it first warms a fixed list of resources, one step per wait, then
 * instantiates the configured singleton prefabs one at a time in list order. Each load is started
 * from the previous one's completion. When the list is exhausted it links the atlas components,
 * waits until any quit dialog is closed and changes to nextSceneName. The loading label reports
 * progress throughout, and the Escape key opens a quit confirmation that also holds back the scene
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ixroRex;

public class SplashScr : MonoBehaviour
{
    public Text lblLoading;
    public string nextSceneName = String.Empty;
    /// <summary>
    /// Prefab names loaded in order by LoadSingleton; the created objects are collected in
    /// lstSingletonPrefabObject.
    /// </summary>
    public List<string> lstSingletonPrefabName = new List<string>();
    List<GameObject> lstSingletonPrefabObject = new List<GameObject>();

    public static bool isEnterSplash;

    /// <summary>
    /// Index of the prefab being loaded; it advances only in the completion handler, which keeps
    /// the loads sequential.
    /// </summary>
    public int currentSingletonIdx;

    public GameObject goGameSingleton;
    bool isShowQuit;

    void Awake()
    {
        if (Application.platform == RuntimePlatform.OSXEditor
         || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Unity logging stays on only in the editor.
            Debug.logger.logEnabled = true;
        }
        else
        {
            Debug.logger.logEnabled = false;
        }

        isEnterSplash = true;
    }

    // Use this for initialization
    void Start()
    {
        currentSingletonIdx = 0;
        StartCoroutine(LoadPrefab());
    }

    IEnumerator LoadPrefab()
    {
        // Analytics failures are swallowed so loading continues without Firebase.
        try
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("LoadRes", "Start", 1);
        }
        catch (Exception)
        {
        }

        // Each action only reads a ResourceManager property and discards the value, so the work
        // done is whatever that getter performs.
        List<Action> lstAction = new List<Action>();

        #region LoadSubAdd
        //load 1 sub container
        lstAction.Add(() =>
        {
            GameObject mapNodeTargetPrefab = ResourceManager.mapNodeTargetPrefab;
        });
        lstAction.Add(() =>
        {
            GameObject mapLevelClosedPrefab = ResourceManager.mapLevelClosedPrefab;
        });
        lstAction.Add(() =>
        {
            GameObject mapLivesPopupPrefab = ResourceManager.mapLivesPopupPrefab;
        });
        lstAction.Add(() =>
        {
            GameObject mapNodeButtonPrefab = ResourceManager.mapNodeButtonPrefab;
        });
        lstAction.Add(() =>
        {
            GameObject levelTargetInGamePrefab = ResourceManager.levelTargetInGamePrefab;
        });
        lstAction.Add(() =>
        {
            GameObject winLevelPrefab = ResourceManager.winLevelPrefab;
        });
        lstAction.Add(() =>
        {
            GameObject loseLevelPrefab = ResourceManager.loseLevelPrefab;
        });
        lstAction.Add(() =>
        {
            GameObject mapRankingPopup2Prefab = ResourceManager.mapRankingPopup2Prefab;
        });
        lstAction.Add(() =>
        {
            GameObject matchSettingPopup1Prefab = ResourceManager.matchSettingPopup1Prefab;
        });
        lstAction.Add(() =>
        {
            GameObject rateBoxPrefab = ResourceManager.rateBoxPrefab;
        });

        lstAction.Add(() =>
        {
            GameObject prefab = ResourceManager.messageBox;
        });
        #endregion

        for (int i = 0; i < lstAction.Count; i++)
        {
            // Yielding before each action lets the label update render between steps.
            yield return new WaitForSeconds(0.0001f);
            lblLoading.text = "Loading sub container " + (i + 1);
            lstAction[i]();
        }

        LoadSingleton();
    }

    void LoadSingleton()
    {
        // All singletons are loaded; the GameData instance created here is not kept.
        if (currentSingletonIdx >= lstSingletonPrefabName.Count)
        {
            GameData gameData = new GameData();
            AssignSingletonMemberReference();
            StartCoroutine(StartGame());
            return;
        }

        Action<int> handlePercentChanged = (percent) =>
        {
            lblLoading.text = "Loading resource (" + (currentSingletonIdx + 1) + ") " + percent + "%";
        };

        Action<GameObject> handleLoadCompleted = (go) =>
        {
            // The name is compared exactly. This prefab goes under the change-screen canvas, which
            // needs GameManager.instance to exist by the time it loads, and it starts inactive.
            if (go.name == "ChangeScreenPrefab")
            {
                go.transform.SetParent(GameManager.instance.canvasChangeScreen, false);
                go.GetComponent<ChangeScreenScr>().InitMe();
                go.SetActive(false);
            }
            else
            {
                go.transform.SetParent(goGameSingleton.transform, false);
            }


            if (go.name.Contains("AudioManager"))
            {
                AudioManager.instance.PlaySplashMusic();
            }

            currentSingletonIdx++;
            lstSingletonPrefabObject.Add(go);
            // Starting the next load from here chains the prefabs. If one fails, handleLoadFailed
            // only updates the label and the chain stops at that index.
            LoadSingleton();
        };
        Action<string> handleLoadFailed = (err) =>
        {
            lblLoading.text = "Loading resource (" + (currentSingletonIdx + 1) + ") error " + err;
        };


        Utility.LoadCreatePrefabAsync(this, lstSingletonPrefabName[currentSingletonIdx], handlePercentChanged, handleLoadCompleted, handleLoadFailed);
    }
    void AssignSingletonMemberReference()
    {
        ManageSpriteUI manageSpriteUI = null;
        MatchAtlasScr matchAtlasScr = null;
        // Components are found by name substring; if several objects match, the last one wins.
        for (int i = 0; i < lstSingletonPrefabObject.Count; i++)
        {
            if (lstSingletonPrefabObject[i].name.Contains("AtlasUIPrefab"))
            {
                manageSpriteUI = lstSingletonPrefabObject[i].GetComponent<ManageSpriteUI>();
            }

            if(lstSingletonPrefabObject[i].name.Contains("MatchAtlas"))
            {
                matchAtlasScr = lstSingletonPrefabObject[i].GetComponent<MatchAtlasScr>();
            }
        }

        // If either component is missing, an error is logged and the atlas link is left unset, but
        // the game still starts.
        if(manageSpriteUI == null)
        {
            Debug.LogError("manageSpriteUI is null");
            return;
        }
        if(matchAtlasScr == null)
        {
            Debug.LogError("matchAtlasScr is null");
            return;
        }

        matchAtlasScr.manageSpriteUI = manageSpriteUI;
    }

    IEnumerator StartGame()
    {
        try
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("LoadResComplete", "Complete", 1);
        }
        catch (Exception)
        {
        }

        // The scene change waits while the quit confirmation is open.
        while(isShowQuit)
        {
            yield return null;
        }

        // One more frame passes before the first-time setup and the scene change.
        yield return null;
        AndroidPackage.instance.ProcessFirstTimeEnterGame();
        ChangeScreenScr.instance.ChangeScene(nextSceneName, null);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The flag keeps repeated Escape presses from stacking dialogs; both callbacks clear
            // it.
            if (!isShowQuit)
            {
                isShowQuit = true;
                GameManager.instance.ShowConfirmBox("Are you sure want to quit game ?", () =>
                {
                    Application.Quit();
                    isShowQuit = false;
                }, () =>
                {
                    isShowQuit = false;
                });
            }
        }
    }
}
