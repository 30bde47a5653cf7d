/*
 * Maps each Scene value to a Unity scene name and changes scenes, either directly or through a
 * Loading scene. LoadSceneWithLoadingScreen stores the destination and fades in, and EndFadeIn
 * then opens the Loading scene. Once LoadNextScene is called there, it loads the stored scene, and
 * OnLevelWasLoaded fades back out. CurrentScene is worked out from the loaded level name on each
 * read, and OnClickContinue and OnClickBack use it to route between menus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneManager : MonoBehaviour {

	/// <summary>
	/// A scene missing from this map is ignored by LoadScene and LoadSceneWithLoadingScreen.
	/// </summary>
	Dictionary<Scene,string> sceneName;
	Scene currentScene;
	Scene nextScene;
	Scene lastScene;
	
	bool isLoading = false;
	bool isAsync = false;
	bool waitTap = true;
	
	public bool IsAsync
	{
		get { return isAsync; }
		set { isAsync = value; }
	}
	
	public float loadStart, loadEnd;
	
	float loadProgress = 0;
	public float LoadProgress
	{ 
		get { return loadProgress; }
		set { loadProgress = value; }
	}

    public bool forceLoading = true;
	
	public Scene CurrentScene
	{
		get 
		{
			// If no mapped name matches the loaded level, the result of the last successful match
			// is returned, or the enum default before any match.
			foreach(KeyValuePair<Scene,string> pair in sceneName)
			{
				if( pair.Value.Equals(UnityEngine.Application.loadedLevelName)) currentScene = pair.Key;
			}
			return currentScene; 
		}
	}
	public Scene LastScene
	{
		get 
		{
			foreach(KeyValuePair<Scene,string> pair in sceneName)
			{
				if( pair.Value.Equals(lastScene)) return pair.Key;
			}
			return lastScene; 
		}
	}
	
	public void Awake()
	{
		sceneName = new Dictionary<Scene, string>();
		sceneName.Add(Scene.Title,"Title");
		sceneName.Add(Scene.MapSelection,"Map");
		sceneName.Add(Scene.UserProfile,"Profile");
		sceneName.Add(Scene.UpgradeMenu,"Upgrade");
		sceneName.Add(Scene.SelectionMenu,"SelectMenu");
		sceneName.Add(Scene.PlayGame,"InGame");
		sceneName.Add(Scene.Loading,"Loading");
		sceneName.Add(Scene.Tutorial,"Tutorial");
		sceneName.Add(Scene.Opening,"Opening");
		sceneName.Add(Scene.OP_Hero1,"OP_garfield");
		sceneName.Add(Scene.OP_Hero2,"OP_odie");
		sceneName.Add(Scene.OP_Hero3,"OP_nermal");
		sceneName.Add(Scene.Lobby,"Lobby");
        sceneName.Add(Scene.Ending, "Ending");
		sceneName.Add (Scene.Option,"Options");
	}
	
	public void LoadScene( Scene scene )
	{
		LoadScene(scene, false);
	}
	
	public void LoadScene( Scene scene, bool isAsync )
	{
		if( sceneName.ContainsKey( scene ) )
		{
			// Save current scene name for return back
			if (CurrentScene != Scene.Loading)
			{
				// The Loading scene is never recorded, so after a loading screen lastScene still
				// holds the scene the player came from.
				lastScene = CurrentScene;
			}
            Debug.Log("LastScene :" + System.Enum.GetName(typeof(Scene), lastScene));
			// disable the isLoading
			isLoading = false;
			
			// Destory ScreenPlaneClone
			Manager.PanelManager.ResetPanelManager();

			if(isAsync)
			{
				StartCoroutine(LoadingScene(scene));
			}
			else
			{
                UnityEngine.Application.LoadLevel(sceneName[scene]);
			}
		}
	}
	
	/// <summary>
	/// When isLoading is set, this first opens the Loading scene; otherwise it loads the given
	/// scene asynchronously.
	/// </summary>
	public IEnumerator LoadingScene( Scene scene)
	{
        UnityEngine.AsyncOperation async = null;
		// LoadScene clears isLoading before starting this coroutine, so calls from there take the
		// asynchronous branch.
		if(isLoading)
		{
            UnityEngine.Application.LoadLevel(sceneName[Scene.Loading]);
			yield return true;
		} 
        
        else
        {
            async = UnityEngine.Application.LoadLevelAsync(sceneName[scene]);
		}
        
        // Progress is estimated from time, not read from the load: it climbs over nine seconds and
        // is clamped at 0.9 until the load finishes. For example, 4.5 seconds in gives 0.5, and
        // from 8.1 seconds on it stays at 0.9.
        loadStart = UnityEngine.Time.time;
        loadEnd = loadStart + 9f;
        LoadProgress = 0;
        
		while( !async.isDone )
		{ 
            LoadProgress = UnityEngine.Mathf.InverseLerp(loadStart, loadEnd, UnityEngine.Time.time);
            LoadProgress = UnityEngine.Mathf.Clamp (LoadProgress, 0f, 0.9f);
			yield return new WaitForEndOfFrame();
		}
		// Only a finished load reports 1.
		LoadProgress = 1;

        UnityEngine.Resources.UnloadUnusedAssets();

        yield return async;
        
        UnityEngine.Debug.Log (UnityEngine.Mathf.RoundToInt(loadProgress*100f));
	}

    /// <summary>
    /// Unity calls this after each level load, so every loaded scene starts by fading the screen
    /// plane out, and EndFadeOut then hides it.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        Manager.PanelManager.FadeOut(gameObject, "EndFadeOut");
    }
	
	public void LoadSceneWithLoadingScreen( Scene scene )
    {
        // With forceLoading off, the scene loads directly, with no fade and no Loading scene.
        if (!forceLoading)
        {
            LoadScene(scene);
            return;
        }
		
		// Save Next Scene
		nextScene = scene;
		
		// isLoading is set only when Loading is mapped, and LoadNextScene does nothing without it.
		if( sceneName.ContainsKey( scene ) )
		{
			Manager.M3Wrapper.LoadAdsWithScene (scene);
			// enable the isLoading
			if( sceneName.ContainsKey( Scene.Loading ) ) isLoading = true;
			
			// Save current scene name for return back
			if (CurrentScene != Scene.Loading)
			{
				lastScene = CurrentScene;
			}

            // Destory ScreenPlaneClone
            Manager.PanelManager.ResetPanelManager();

            // Create ScreenPlaneClone
            Manager.PanelManager.FadeIn(gameObject,"EndFadeIn");
            Debug.Log("LoadSceneWithLoadingScreen - LastScene :" + System.Enum.GetName(typeof(Scene), lastScene));
		}
	}
	
	public void LoadNextScene()
	{
		// If isLoading, that would load "nextscene"
		// disable this variable to prevent falling into the loop
		if( !isLoading ) return;
		// The flag is cleared first, so a second call does nothing and the same load cannot start
		// twice.
		isLoading = false;
		
		// The stored nextScene and the IsAsync property decide what loads and how.
		LoadScene(nextScene,isAsync);
	}

    public void EndFadeIn()
    {
        Debug.Log("EndFadeIn");
        UnityEngine.Application.LoadLevel(sceneName[Scene.Loading]);
    }

    public void EndFadeOut()
    {
        Manager.PanelManager.ScreenPlaneClone.SetActive(false);
    }
	
	/// <summary>
	/// Moves forward through the menu flow from the current scene; scenes not listed here do
	/// nothing.
	/// </summary>
	public void OnClickContinue()
	{
		// Continue Offical Key Process
		if( CurrentScene == Scene.UserProfile )
		{
			if( !Manager.UserProfileManager.isPassedTutorial)
			{
				// Jump Whole Tutorial Level , Go Directly Main Map Level
				LoadSceneWithLoadingScreen(Scene.PlayGame);
			}
			else
			{
				LoadSceneWithLoadingScreen(Scene.MapSelection);
			}
		}
		else if( CurrentScene == Scene.MapSelection )
		{
            // A CurrentDungeon of -10 sends MapSelection on to SelectionMenu, and any other value
            // goes to UpgradeMenu; OnClickBack applies the same test from SelectionMenu.
            if (Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon != -10)
            {
                LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
            }

            else
            {
                 LoadSceneWithLoadingScreen(Scene.SelectionMenu);
            }

          

		}
		else if( CurrentScene == Scene.UpgradeMenu )
		{
			LoadSceneWithLoadingScreen(Scene.SelectionMenu);
		}
		else if( CurrentScene == Scene.SelectionMenu )
		{		
			LoadSceneWithLoadingScreen(Scene.PlayGame);
		}
		else if(CurrentScene == Scene.Ending)
		{
			LoadSceneWithLoadingScreen(Scene.MapSelection);
		}
	}
	
	/// <summary>
	/// Steps back through the same flow; both UserProfile and Option lead back to Title.
	/// </summary>
	public void OnClickBack(){
		
		if( CurrentScene == Scene.UserProfile )
		{
			LoadSceneWithLoadingScreen(Scene.Title);
		}
		else if( CurrentScene == Scene.MapSelection )
		{
			LoadSceneWithLoadingScreen(Scene.UserProfile);
		}	
		else if( CurrentScene == Scene.Lobby )
		{
			LoadSceneWithLoadingScreen(Scene.MapSelection);
		}
		else if( CurrentScene == Scene.UpgradeMenu )
		{
			LoadSceneWithLoadingScreen(Scene.MapSelection);
		}
		else if( CurrentScene == Scene.SelectionMenu )
		{
            if (Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon != -10)
            {
                LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
            }

            else
            {
                LoadSceneWithLoadingScreen(Scene.MapSelection);
            }
		}
		else if(CurrentScene == Scene.Option)
		{
			LoadSceneWithLoadingScreen(Scene.Title);
		}
	}
	
}
