/*
 * At startup, loads a language-specific copy of the target atlas from Resources and sets it as
 * that atlas's replacement, so widgets that reference the target atlas draw from the localized
 * one. If the replacement already has the expected name nothing is loaded. A failed load is only
 * logged and leaves the atlas unchanged.
 */
using System;
using UnityEngine;

public class UIAtlasLoader : MonoBehaviour
{
    public UIAtlas m_targetAtlas;

    // Use this for initialization
    void Start()
    {
		string key = PreHelpers.GetLanguageCode();

        String completeString = m_targetAtlas.name + "_" + key;

        //if we've already replaced the atlase with something new, return
        if (m_targetAtlas.replacement != null && m_targetAtlas.replacement.name == completeString)
        {
            Utils.DebugLog("UIAtlasLoader: correct atlas loaded ");
            return;
        }

        // For an atlas named Icons and the language code en, the path is
        // Atlases/Icons/EN/Prefab/Icons_en. Only the folder part is upper-cased.
        String atlasPath = "Atlases/" + m_targetAtlas.name + "/" + key.ToUpper() + "/Prefab/" + completeString;
        GameObject loadedAtlas = (GameObject)Resources.Load(atlasPath);

        UIAtlas atlasReplacement = null;
        if (loadedAtlas != null)
            atlasReplacement = loadedAtlas.GetComponent<UIAtlas>();

        if (atlasReplacement != null)
        {
            Utils.DebugLog("UIAtlasLoader:replacing atlas (" + m_targetAtlas.name + ") with file at : " + atlasPath);
            m_targetAtlas.replacement = atlasReplacement;
        }
        else
        {
            Utils.DebugLog("UIAtlasLoader:failed to load atlas at : " + atlasPath);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
