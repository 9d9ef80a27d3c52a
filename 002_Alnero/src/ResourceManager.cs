/*
 * A lazily created singleton that, on first access, reads its tables from text assets under
 * Resources. These are ID-to-name lists for textures, models, shaders, bones and appearance names,
 * skin and eye types, appearance templates and model component templates. Each reader fills only
 * its own list and reads no other list, so the constructor's call order does not change what is
 * loaded. Textures, models and materials are then reference counted. AddReference finds or loads a
 * LoadedAsset by type and ID and raises its count, and RemoveReference lowers the count and drops
 * the asset from its list at zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

class ResourceManager
{
    internal enum AssetTypes
    {
        None = 0,
        Material,
        Texture,
        Model,
        Shader,
        Bone
    };

    /// <summary>
    /// Assets currently referenced, one list per type that GetAssetListForType maps, each entry
    /// unique by ObjectID within its list.
    /// </summary>
    List<LoadedAsset> m_textureList = new List<LoadedAsset>();
    List<LoadedAsset> m_modelList = new List<LoadedAsset>();
    List<LoadedAsset> m_materialList = new List<LoadedAsset>();

    List<ModelComponentTemplate> m_components = new List<ModelComponentTemplate>();
    List<AppearanceTemplate> m_appearances = new List<AppearanceTemplate>();

    /// <summary>
    /// ID-to-string tables filled once at construction. GetAssetNameListForType reaches the model,
    /// texture, shader and bone lists, and GetAppearanceIDForName searches the appearance names
    /// directly.
    /// </summary>
    List<StringForID> m_textureNameList = new List<StringForID>();
    List<StringForID> m_modelNameList = new List<StringForID>();
    List<StringForID> m_shaderNameList = new List<StringForID>();
    List<StringForID> m_boneNameList = new List<StringForID>();
    List<StringForID> m_appearanceNameList = new List<StringForID>();

    /// <summary>
    /// Skins and eyes use the same SkinType line format but come from separate files and are
    /// searched separately.
    /// </summary>
    List<SkinType> m_skins = new List<SkinType>();
    List<SkinType> m_eyes = new List<SkinType>();

    /// <summary>
    /// All file reading happens synchronously here, so the first Instance access pays the whole
    /// loading cost, and a parse exception in any reader propagates out of this constructor.
    /// </summary>
    internal ResourceManager()
    {
        SetUpTextures();
        SetUpModels();
        SetUpShaders();
        SetUpAppearanceNames();

        ReadSkinTypes();
        ReadEyeTypes();

        ReadAppearances();
        SetUpBones();
        ReadModelComponents();
    }

    static ResourceManager m_instance = null;
    /// <summary>
    /// The first read constructs the manager and so loads all the tables, and later reads return
    /// that same instance.
    /// </summary>
    internal static ResourceManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ResourceManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Turns each line of the form "id,string" into a StringForID appended to stringList. For
    /// example, "7,hair_01" adds ID 7 with string hair_01, and fields after the second are ignored.
    /// Lines without a comma are skipped, a non-integer ID makes Int32.Parse throw, and a missing
    /// asset is logged and leaves the list unchanged.
    /// </summary>
    void ReadStringsFromFile(string filePath, List<StringForID> stringList)
    {
        TextAsset stringAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));

        if (stringAsset == null)
        {
         	Utils.DebugLog("ReadStringsFromFile File not found : " + filePath);
			return;
        }
        
        StringReader stringReader = new StringReader(stringAsset.text);
        string temp = null;

        // ReadLine returns null at the end of the text, which both skips the body and ends the
        // loop.
        do{
            temp = stringReader.ReadLine();
            if(null!=temp)
            {
                string[] str = temp.Split(','); // split the data into id and strings
                if(str.Length>1)
                {
                    string idString = str[0];
                    string fileString = str[1];

                    StringForID stringObject = new StringForID(Int32.Parse( idString ), fileString);
                    stringList.Add(stringObject);
                }
            }
        } while(temp!=null);

        stringReader.Close();
    }

    void SetUpTextures()
    {
        ReadStringsFromFile("textfiles/texture_filespaths", m_textureNameList);
    }

    void SetUpModels()
    {
        ReadStringsFromFile("textfiles/model_files", m_modelNameList);
    }

    void SetUpShaders()
    {
        ReadStringsFromFile("textfiles/shaders", m_shaderNameList);
    }

    void SetUpBones()
    {
        ReadStringsFromFile("textfiles/bones", m_boneNameList);
    }

    void SetUpAppearanceNames()
    {
        ReadStringsFromFile("textfiles/appearance_names", m_appearanceNameList);
    }

	// find a component with the particualr componentID in the array, and return one if found
    internal ModelComponentTemplate GetComponentForID(int componentID)
    {
        ModelComponentTemplate componentFound = null;

        // Stops at the first template whose ID matches, so with duplicate IDs the earliest line
        // read wins. Returns null for an empty list or when no ID matches.
        for(int i=0; i< m_components.Count && componentFound==null; i++)
        {
            ModelComponentTemplate componentInLoop = m_components[i];

            if(componentInLoop.ModelComponentID == componentID)
             { componentFound = componentInLoop; }
        }

        return componentFound;
    }

	internal AppearanceTemplate GetAppearanceForID(int componentID)
    {
        AppearanceTemplate appearance = null;

        // Same first-match scan, comparing the argument against AppearanceTemplateID, so only
        // appearances built by ReadAppearances can be found.
        for(int i=0; i< m_appearances.Count && appearance==null; i++)
        {
           AppearanceTemplate appearanceInLoop = m_appearances[i];

           if(appearanceInLoop.AppearanceTemplateID == componentID)
             { appearance = appearanceInLoop; }
        }

        return appearance;
    }

	internal SkinType GetSkinForID(int skinID)
	{
		return SkinType.GetSkinForID(skinID,m_skins);
	}

	/// <summary>
	/// Compares the argument with each SkinName using exact string equality and returns the first
	/// match's ID, or -1 when no name matches.
	/// </summary>
	internal int GetSkinIDForString(string skinID)
	{
		SkinType skin = SkinType.GetSkinForString(skinID,m_skins);
		if (skin != null)
		{
			return skin.SkinID;
		}
		return -1;
	}

	/// <summary>
	/// Same lookups as the skin methods, run over the eye list instead.
	/// </summary>
	internal SkinType GetEyeForID(int skinID)
	{
		return SkinType.GetSkinForID(skinID,m_eyes);
	}

	internal int GetEyeIDForString(string skinID)
	{
		SkinType eye = SkinType.GetSkinForString(skinID,m_eyes);
		if (eye != null)
		{
			return eye.SkinID;
		}
		return -1;
	}

	/// <summary>
	/// Unlike ReadStringsFromFile, every non-null line becomes an entry, including blank or short
	/// ones, which keep SkinType's defaults of ID -1 and texture -1. A missing file is logged and
	/// leaves m_skins empty.
	/// </summary>
	void ReadSkinTypes()
	{
		string filename = "textfiles/skin_types";
		TextAsset skinsinfo = (TextAsset)Resources.Load(filename, typeof(TextAsset));

		if (skinsinfo == null)
		{
			Utils.DebugLog("ReadStringsFromFile File not found : " + filename);
			return;
		}
        
		StringReader stringReader = new StringReader(skinsinfo.text);
		string temp = null;
		
		do{
			temp = stringReader.ReadLine();
			if(null!=temp)
			{
				SkinType skin = new SkinType(temp);
				m_skins.Add(skin);
			}
		} while(temp!=null);
        
		stringReader.Close();
	}

	/// <summary>
	/// Same parsing as ReadSkinTypes, filling m_eyes from its own file.
	/// </summary>
	void ReadEyeTypes()
	{
		string filename = "textfiles/eye_types";
		TextAsset skinsinfo = (TextAsset)Resources.Load(filename, typeof(TextAsset));

		if (skinsinfo == null)
		{
			Utils.DebugLog("ReadStringsFromFile File not found : " + filename);
			return;
		}
        
		StringReader stringReader = new StringReader(skinsinfo.text);
		string temp = null;
		
		do{
			temp = stringReader.ReadLine();
			if(null!=temp)
			{
				SkinType eye = new SkinType(temp);
				m_eyes.Add(eye);
			}
		} while(temp!=null);
        
		stringReader.Close();
	}

    /// <summary>
    /// Reads a header line "componentID,modelID,boneID,materialCount" followed by materialCount
    /// lines of "materialID,shaderID,textureID,usesSkin". For example, "5,2,0,1" then "3,1,8,1"
    /// yields component 5 for model 2 on bone 0 with one skinned material. Header lines with fewer
    /// than four fields are skipped.
    /// </summary>
    void ReadModelComponents()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("textfiles/model_components", typeof(TextAsset));

        StringReader stringReader = new StringReader(textAsset.text);
        string temp = null;

        do
        {
            temp = stringReader.ReadLine();
            if (null != temp)
            {
                string[] stringArray = temp.Split(','); // split the data into id and strings
                if (stringArray.Length > 3)
                {
                    int modelComponentID = Int32.Parse(stringArray[0]);
                    int modelID = Int32.Parse(stringArray[1]);
                    int attachToBone = Int32.Parse(stringArray[2]);
                    int numMaterials = Int32.Parse(stringArray[3]);


                    // The file carries no transform, so every template built here has scale 1 and
                    // zero rotation and offset.
                    ModelComponentTemplate modelComponent = new ModelComponentTemplate(modelComponentID,modelID,attachToBone,1.0f,new Vector3(0,0,0),new Vector3(0,0,0));

                    // now get all the materials for this model component
                    for (int j = 0; j < numMaterials; j++)
                    {
                        // A short material line still uses up one of numMaterials. If the text
                        // ends inside the block, the component keeps the materials read so far,
                        // and the outer loop stops because temp is null.
                        temp = stringReader.ReadLine();
                        if (null != temp)
                        {
                            stringArray = temp.Split(','); // split the data into id and strings
                            if (stringArray.Length > 3)
                            {
                               int materialID = Int32.Parse(stringArray[0]);
                               int shaderID = Int32.Parse(stringArray[1]);
                               int texture1 = Int32.Parse(stringArray[2]);
								// Only the exact text "1" counts as true, so "true" or " 1" gives
								// false.
								bool usesSkin = (stringArray[3] == "1")?true:false;

                                ModelComponentMaterialTemplate material = new ModelComponentMaterialTemplate(materialID,shaderID,texture1, usesSkin);
                                modelComponent.AddModelComponentMaterial(material);
                            }
                        }
                    }


                    m_components.Add(modelComponent);
                }
            }
        } while (temp != null);

        stringReader.Close();
    }

	/// <summary>
	/// Looks the name up by exact string in the appearance name list and returns its ID, or -1 when
	/// the name is absent.
	/// </summary>
	internal int GetAppearanceIDForName(string oldName)
	{
		StringForID appearanceName = GetAssetDataForString(oldName, m_appearanceNameList); 
		if (appearanceName != null)
		{
			return appearanceName.StringID;
		}

		return -1;
	}

    /// <summary>
    /// Three-level format: an appearance line "appearanceID,componentCount", then for each
    /// component a header line and its material lines laid out as in ReadModelComponents. For
    /// example, "10,1", "5,2,0,1", "3,1,8,0" yields appearance 10 with one component holding one
    /// unskinned material. Components parsed here live only inside their appearance and are not
    /// added to m_components, so GetComponentForID does not return them.
    /// </summary>
    void ReadAppearances()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("textfiles/newappearances", typeof(TextAsset));

        StringReader stringReader = new StringReader(textAsset.text);
        string temp = null;

        do
        {
            temp = stringReader.ReadLine();
            if (null != temp)
            {
                string[] stringArray = temp.Split(','); // split the data into id and strings
                if (stringArray.Length > 1)
                {
                    int appearanceID = Int32.Parse(stringArray[0]);
                    int numModelComponents = Int32.Parse(stringArray[1]);

					AppearanceTemplate appearance = new AppearanceTemplate(appearanceID);

                    // now get all the components for this appearance
                    for (int i = 0; i < numModelComponents; i++)
                    {
                        temp = stringReader.ReadLine();
                        if (null != temp)
                        {
                            stringArray = temp.Split(','); // split the data into id and strings
                            // A component line with fewer than four fields still uses up one of
                            // numModelComponents and is dropped without reading any material
                            // lines.
                            if (stringArray.Length > 3)
                            {
                                int modelComponentID = Int32.Parse(stringArray[0]);
                                int modelID = Int32.Parse(stringArray[1]);
                                int attachToBone = Int32.Parse(stringArray[2]);
                                int numMaterials = Int32.Parse(stringArray[3]);

                                ModelComponentTemplate modelComponent = new ModelComponentTemplate(modelComponentID,modelID,attachToBone,1.0f,new Vector3(0,0,0),new Vector3(0,0,0));
                           
                                // now get all the materials for this model component
                                for (int j = 0; j < numMaterials; j++)
                                {
                                    temp = stringReader.ReadLine();
                                    if (null != temp)
                                    {
                                        stringArray = temp.Split(','); // split the data into id and strings
                                        if (stringArray.Length > 3)
                                        {
                                           int materialID = Int32.Parse(stringArray[0]);
                                           int shaderID = Int32.Parse(stringArray[1]);
                                           int texture1 = Int32.Parse(stringArray[2]);
										   bool usesSkin = (stringArray[3] == "1")?true:false;

                                            ModelComponentMaterialTemplate material = new ModelComponentMaterialTemplate(materialID,shaderID,texture1,usesSkin);
                                            modelComponent.AddModelComponentMaterial(material);
                                        }
                                    }
                                }


								appearance.ModelComponent.Add(modelComponent);
                            }
                        }
                    }


                    // The appearance is added even if the text ended early, with whichever
                    // components were reached.
                    m_appearances.Add(appearance);
                }
            }
        } while (temp != null);

        stringReader.Close();
    }

    /// <summary>
    /// Static first-match scan by ObjectID that returns null for an empty list or when no ID
    /// matches.
    /// </summary>
    internal static LoadedAsset GetLoadedAssetForID(int objectID, List<LoadedAsset> loadedList)
    {
        LoadedAsset assetFound = null;
        for (int i = 0; i < loadedList.Count && assetFound == null; i++)
        {
            LoadedAsset assetInLoop = loadedList[i];

            if (assetInLoop.ObjectID == objectID) { assetFound = assetInLoop; }
        }
        return assetFound;
    }

    internal static StringForID GetAssetDataForID(int objectID, List<StringForID> loadedList)
    {
        StringForID assetFound = null;
        for (int i = 0; i < loadedList.Count && assetFound == null; i++)
        {
            StringForID assetInLoop = loadedList[i];

            if (assetInLoop.StringID == objectID) { assetFound = assetInLoop; }
        }
        return assetFound;
    }

    /// <summary>
    /// Uses exact, case-sensitive string equality, and the first entry in list order wins.
    /// </summary>
    internal static StringForID GetAssetDataForString(string objectString, List<StringForID> loadedList)
    {
        StringForID assetFound = null;
        for (int i = 0; i < loadedList.Count && assetFound == null; i++)
        {
            StringForID assetInLoop = loadedList[i];

            if (assetInLoop.StoredString == objectString) { assetFound = assetInLoop; }
        }
        return assetFound;
    }

    /// <summary>
    /// Only Material, Model and Texture have loaded lists. Any other type gives null, which
    /// AddReference logs and rejects.
    /// </summary>
    List<LoadedAsset> GetAssetListForType(AssetTypes assetType)
    {
        switch (assetType)
        {
            case AssetTypes.Material: return m_materialList;
            case AssetTypes.Model: return m_modelList;
            case AssetTypes.Texture: return m_textureList;
        }

        return null;
    }

    /// <summary>
    /// Only Model, Texture, Shader and Bone have name lists. Material and None give null, so
    /// AddReference finds no file to load for a material ID.
    /// </summary>
    List<StringForID> GetAssetNameListForType(AssetTypes assetType)
    {
        switch (assetType)
        {
            case AssetTypes.Model: return m_modelNameList;
            case AssetTypes.Texture: return m_textureNameList;
            case AssetTypes.Shader: return m_shaderNameList;
            case AssetTypes.Bone: return m_boneNameList;
        }

        return null;
    }

    /// <summary>
    /// Resolves the ID to a shader name, then passes it to Shader.Find. The ID must exist in the
    /// shader list, because a null shaderData is dereferenced and throws.
    /// </summary>
    internal Shader GetShaderForID(int shaderID)
    {
        List<StringForID> list = GetAssetNameListForType(AssetTypes.Shader);

        StringForID shaderData = ResourceManager.GetAssetDataForID(shaderID, list);

        return Shader.Find(shaderData.StoredString);
    }

    /// <summary>
    /// As with shaders, boneID must be in the bone list, or the null result is dereferenced.
    /// </summary>
    internal string GetBoneNameForID(int boneID)
    {
        List<StringForID> list = GetAssetNameListForType(AssetTypes.Bone);

        StringForID boneData = ResourceManager.GetAssetDataForID(boneID, list);

        return boneData.StoredString;
    }

    /// <summary>
    /// Returns the cached asset for this type and ID, or loads and caches it from the name list's
    /// path, and in both cases raises RefCount. Each non-null result therefore needs one matching
    /// RemoveReference. For example, the first call for texture 4 loads it with count 1, and a
    /// second call finds it and raises the count to 2. Negative IDs, such as the -1 defaults,
    /// return null without logging or counting.
    /// </summary>
    internal LoadedAsset AddReference(AssetTypes assetType, int assetID)
    {
        if (assetID < 0) { return null; }

        LoadedAsset ret = null;
        List<LoadedAsset> list = GetAssetListForType(assetType);

        if (list == null)
        {
            Utils.DebugLog("assetList not found for " + assetType.ToString());
            return null;
        }

        ret = GetLoadedAssetForID(assetID, list);
        if (ret == null)
        {
            List<StringForID> assetNameList = GetAssetNameListForType(assetType);
            StringForID fileToLoad = (assetNameList != null) ? GetAssetDataForID(assetID, assetNameList) : null;
            if (fileToLoad != null)
            {
                // LoadedAsset does not throw when Resources.Load fails, so a failed load is still
                // cached and counted here.
                ret = new LoadedAsset(fileToLoad, assetType);
                list.Add(ret);
                Utils.DebugLog("file loaded " + assetType.ToString() + " " + fileToLoad.StoredString);
            }
            else
            {
                Utils.DebugLog("fileToLoad not found for " + assetType.ToString() + " assetID:" + assetID);
            }
        }
        if (ret != null)
        {
		    ret.RefCount++;
        }
        return ret;
    }

    /// <summary>
    /// Null arguments and assets not in their type's list are ignored. Otherwise the count is
    /// lowered, and at zero or below the object reference is cleared and the entry removed. For
    /// example, 2 becomes 1 and the asset is kept, while 1 becomes 0 and it is removed, so a later
    /// AddReference loads it afresh.
    /// </summary>
    internal void RemoveReference(LoadedAsset loadedAsset)
    {
        if (loadedAsset != null)
        {
            List<LoadedAsset> list = GetAssetListForType(loadedAsset.AssetType);

            if (list.Contains(loadedAsset))
            {
                // The pre-decrement writes the lowered value back through RefCount's setter before
                // the comparison.
                long refCount = --loadedAsset.RefCount;
                if (refCount <= 0)
                {
                    loadedAsset.Destroy();
                    list.Remove(loadedAsset);
                }
            }
        }
    }
}
