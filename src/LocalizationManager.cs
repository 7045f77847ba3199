/*
 * Loads the selected language's XML text asset into one shared XmlDoc and answers lookups by slash
 * path under the Strings root. Setting Language reloads the document, sends OnLanguageChanged to
 * every registered GameObject and saves the choice to DataStore. GetString and GetNode run Init on
 * first use, so lookups made before Start still find a loaded document.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class  LocalizationManager : SingletonMonoBehaviour<LocalizationManager> {
	public enum LanguageName {
		ENGLISH,DANISH
	}

	/// <summary>
	/// Indexed by the enum value: ENGLISH 0, DANISH 1.
	/// </summary>
	public TextAsset[] languageFiles;

	private LanguageName language;

	public LanguageName Language {
		get { return language; }
		set { 
			language = value;
			LoadLanguage();
			BroadcastLanguageChange();
			DataStore.Instance["language"] = language;
		}
	}
	
	List<GameObject> registeredGameObjects = new List<GameObject>();

	void Start ()
	{
		Init();
	}
	
	void Init()
	{
		if (languageFiles.Length < 2)
			Debug.LogWarning("Not all languages defined on LocalizationManager");
		
		if (DataStore.HasInstance && DataStore.Instance["language"] != null)
		{
			// Going through the setter also loads, broadcasts and stores the value back.
			Language = (LanguageName) DataStore.Instance["language"];
		}
		else
		{
			LoadLanguage();
			BroadcastLanguageChange();
		}
		
		inited = true;
	}
	
	void BroadcastLanguageChange()
	{
		foreach (GameObject ob in registeredGameObjects)
			ob.SendMessage("OnLanguageChanged");
	}
	
	void LoadLanguage()
	{	
		string allTxt = languageFiles[(int)language].text;
		doc.LoadXml(allTxt);
	}
	
	public void Register(GameObject go)
	{
		registeredGameObjects.Add(go);
		// Objects that register after loading get the message immediately.
		if (doc.IsLoaded)
			go.SendMessage("OnLanguageChanged");
	}

	bool inited = false;
	
	static XmlDoc doc = new XmlDoc();
	static string XPATH_ROOT = "Strings/";

	public static string GetString(string xpath)
	{
		if (!Instance.inited)
			Instance.Init();
		var result = doc.FindSingleNode(XPATH_ROOT + xpath);
		if (result != null)
			return result.Text;
		Debug.LogWarning("missing translation for " + xpath);
		// A visible marker makes missing keys stand out on screen.
		return "**!!missing translation!!**";
	}
	
	public static XmlNode GetNode(string xpath)
	{
		if (!Instance.inited)
			Instance.Init();
		var result = doc.FindSingleNode(XPATH_ROOT + xpath);
		if (result != null)
			return result;
		Debug.LogWarning("Missing translation for " + xpath);
		return null;
	}	
}
