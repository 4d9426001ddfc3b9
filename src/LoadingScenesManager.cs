/*
 * Lazily created singleton that switches Unity scenes by name, either at once with
 * SceneManager.LoadScene or, for the game scene, asynchronously with activation held back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LoadingScenesManager {

    private static LoadingScenesManager instance = null;

    public string s_LoadingScene = "Loading";
    public string s_MenuScene = "Menu";
    public string s_StartScene = "Start";

    /// <summary>
    /// 异步加载操作
    /// </summary>
    private AsyncOperation loadOperation;
    /// <summary>
    /// 异步加载完毕后的回调
    /// </summary>
    private Action asyncLoadCompleteCallBack;
    public static LoadingScenesManager GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new LoadingScenesManager();
            }
            return instance;
        }
        private set { }
    }

    public void LoadGameScene() {
        SceneManager.LoadScene("Menu");
	}
    /// <summary>
    /// Must run as a coroutine. Activation is turned off first so the scene loads in the
    /// background, and Unity holds progress at 0.9 until activation is allowed, which is why the
    /// loop waits for 0.9 rather than 1.
    /// </summary>
    public IEnumerator LoadScene()
    {
        loadOperation = SceneManager.LoadSceneAsync("Game");
        loadOperation.allowSceneActivation = false;
        while (loadOperation.progress < 0.9f)
            yield return null;
        loadOperation.allowSceneActivation = true;
    }
    public void LoadStartScene()
    {        
        SceneManager.LoadScene("Start");
    }

	public void ReloadNowScene(){
        		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	
	/// <summary>
	/// Records the menu scene name as current, then loads the Start scene.
	/// </summary>
	public void OnGameMainMenu(LTEvent evt){		
		GameValue.s_CurrentSceneName = s_MenuScene;
		bool isRetryCurrentScene = true;
		if(evt.data != null){
			bool.TryParse(evt.data.ToString(),out isRetryCurrentScene);
		}		
        LoadStartScene();
	}
	public void QuitGame(){
		Application.Quit();
	}
}
