/*
 * Loading overlay that persists across scene loads and is kept as a single instance. Each time it
 * is enabled, it runs a looping sweep that lights its points in turn, and disabling it stops all
 * of its coroutines. LoadLevel and HiddenOperation show it and wait half a second before loading a
 * scene or running work. After a load it hides unless Show set wait, and after a hidden operation
 * it hides unless autoHide is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class LoadingScreen : BaseBehaviour
{
	public static LoadingScreen instance;
	public delegate void LocalDelegate();
	public List<LoadingPoint> points;
	LocalDelegate onCompleteHandler;
	public bool wait = false;

	void Awake(){
		// A later copy stays alive but is not registered; only the first copy becomes instance and
		// survives scene loads.
		if(instance == null) 
		{
			instance = this;
			DontDestroyOnLoad(cachedGameObject);
		}
	}
	
	
	public void Init(LocalDelegate _onCompleteHandler)
	{
		cachedTransform.position = new Vector3(0.0f, 2000.0f, -15.0f);
		onCompleteHandler = _onCompleteHandler;
		foreach (LoadingPoint point in points) {
			point.Off();
		}		
		
		// InitCoroutine reads each game collection and then a language string, waiting a frame
		// between reads, and only then calls the completion handler.
		StartCoroutine(InitCoroutine());
	}
	
	IEnumerator InitCoroutine()
	{
		WorldsDescriptorCollection wdc = GameService.instance.worldDescriptorCollection;
		yield return null;
		ShopDescriptionCollection shopSpriteDescriptorCollection = GameService.instance.shopDescriptorCollection;
		yield return null;
		LevelPrizesCollection levelPrizeCollection = GameService.instance.levelPrizesCollection;
		yield return null;
		EnemyUnitDescriptorCollection unitDataResource = GameService.instance.enemyUnitDescriptorCollection;
		yield return null;
		string str = LanguageDispatcher.instance.GetString(string.Empty);
		yield return null;
		
		onCompleteHandler();
		
		yield break;
	}
	
	IEnumerator ProcessCoroutine()
	{
		while (true) {
			// One pass lights indexes 0 up to Count-2 and then Count-1 down to 2, 0.1 seconds
			// apart.
			for (int i = 0; i < points.Count - 1; i++) {
				points[i].On();
				yield return new WaitForSeconds(0.1f);
			}
			for (int i = points.Count - 1; i > 1; i--) {
				points[i].On();
				yield return new WaitForSeconds(0.1f);
			}
				
			yield return null;
		}
	}
	
	public void LoadLevel(string sceneName) 
	{
		cachedGameObject.SetActive(true);
		StartCoroutine(LoadLevelCoroutine(sceneName));
	}
	
	IEnumerator LoadLevelCoroutine(string sceneName)
	{
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(sceneName);
		yield break;
	}
	
	void OnLevelWasLoaded()	
	{
		StartCoroutine(OnLevelWasLoadedCoroutine());
	}
	
	IEnumerator OnLevelWasLoadedCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		// When Show(true) has set wait, the screen stays up after the load until Hide is called.
		if (!wait) {
			cachedGameObject.SetActive(false);
		}
		yield break;
	}
	
	public void HiddenOperation(LocalDelegate oper)
	{
		cachedGameObject.SetActive(true);
		StartCoroutine(HiddenOperationCoroutine(oper));
	}
	
	public void HiddenOperation(LocalDelegate oper, bool autoHide)
	{
		cachedGameObject.SetActive(true);
		StartCoroutine(HiddenOperationCoroutine(oper, autoHide));
	}	
	
	IEnumerator HiddenOperationCoroutine(LocalDelegate oper)
	{
		yield return new WaitForSeconds(0.5f);
		oper();
		yield return new WaitForSeconds(0.5f);
		cachedGameObject.SetActive(false);
		yield break;
	}
	
	IEnumerator HiddenOperationCoroutine(LocalDelegate oper, bool autoHide)
	{
		yield return new WaitForSeconds(0.5f);
		oper();
		yield return new WaitForSeconds(0.5f);
		if (autoHide)
			cachedGameObject.SetActive(false);
		yield break;
	}	
	
	public void Show(bool _wait = false)
	{
		wait = _wait;
		cachedGameObject.SetActive(true);
	}
	
	public void Hide()
	{
		wait = false;
		cachedGameObject.SetActive(false);
	}
	
	void OnEnable()
	{
		StartCoroutine(ProcessCoroutine());	
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
		for (int i = points.Count - 1; i > 1; i--) {
			points[i].Off();
		}
	}
}
