/*
 * Builds and dresses an animated character on its GameObject. At Start it creates the shared skin
 * and eye materials, instantiates a single rig with an Animator, and attaches eye meshes to the
 * rig's bones. Appearances are queued through AddAppearanceTemplate and RemoveAppearanceTemplate,
 * which only set a status and the m_modelChanged flag; Update later loads or destroys them.
 * Loading calls back into UpdateElementAndMaterial, which instantiates each component's model,
 * moves its renderers onto the rig (remapping skinned-mesh bones by name) and gives them
 * materials. Renderers using the skin or eye material are recorded so UpdateSkin and UpdateEyes
 * can swap textures later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterModel : MonoBehaviour
{
    /// <summary>
    /// Dirty flag, set when an appearance is added or marked for removal. Update walks
    /// m_appearanceList only while it is true, then clears it.
    /// </summary>
    private bool m_modelChanged;

    /// <summary>
    /// The single rig instance, created lazily by SetUpRig. Added pieces are parented under it or
    /// under one of its bones.
    /// </summary>
    private GameObject rig;
    /// <summary>
    /// Snapshot of all Transforms in the rig hierarchy, taken once in SetUpRig and used for by-name
    /// bone lookups. Objects parented to the rig later are not in it.
    /// </summary>
    private List<Transform> bones;

    /// <summary>
    /// Preset local rotations and offsets that callers can pass to AddAppearanceTemplate.
    /// ChangeTest uses the zero presets with a Vector3.one scale.
    /// </summary>
    internal static Vector3 NormalRotation = new UnityEngine.Vector3(0f, 0f, 0f);
    internal static Vector3 WatchLeftRotation = new UnityEngine.Vector3(78.63115f, -10.51965f, -14.22083f);
    internal static Vector3 WatchRightRotation = new UnityEngine.Vector3(180f, 0f, 0f);
    internal static Vector3 NecklaceRotation = new UnityEngine.Vector3(0f, 180f, 180f);
    internal static Vector3 GlassesRotation = new UnityEngine.Vector3(0f, -180f, -155f);

    internal static Vector3 NecklaceOffset = new UnityEngine.Vector3(-1.481975f, -2.949171f, 0.1205341f);
    internal static Vector3 NormalOffset = new UnityEngine.Vector3(0f, 0f, 0f);
    internal static Vector3 GlassesOffset = new UnityEngine.Vector3(-18.37737f, -18.12107f, -0.002371978f);
    internal static Vector3 WatchLeftOffset = new UnityEngine.Vector3(-22.26902f, 0.4136412f, 0.2880207f);
    internal static Vector3 WatchRightOffset = new UnityEngine.Vector3(-22.26902f, 0.4136412f, 0.2880207f);

    /// <summary>
    /// Texture references held for the current skin and eye textures. UpdateSkin and UpdateEyes
    /// release the old reference before taking a new one.
    /// </summary>
    private LoadedAsset m_skinAsset;
    private LoadedAsset m_eyeAsset;

    /// <summary>
    /// Materials shared by every renderer that shows the skin or eye texture. UpdateSkin and
    /// UpdateEyes replace these objects and find the old slots by comparing against the previous
    /// material's mainTexture.
    /// </summary>
    private Material m_eyeMaterial;
    private Material m_skinMaterial;
    /// <summary>
    /// Checked in Start: when it is already set, Start skips creating the skin asset and skin
    /// material.
    /// </summary>
    internal Texture m_skinTexture;

    /// <summary>
    /// Read and flipped by ChangeTest to alternate between two appearance templates.
    /// </summary>
    private bool partChanged;

    private List<Appearance> m_appearanceList = new List<Appearance>();

    private List<GameObject> parts = new List<GameObject>();

    /// <summary>
    /// Renderers whose slots hold the skin material. LoadEyes and UpdateElementAndMaterial fill
    /// this list, and UpdateSkin walks it. m_eyeRenderers plays the same role for UpdateEyes.
    /// </summary>
    private List<Renderer> m_skinnedRenderers = new List<Renderer>();
    private List<Renderer> m_eyeRenderers = new List<Renderer>();
    /// <summary>
    /// Layer index given to the rig, the eyes and every attached renderer.
    /// </summary>
    private int CharacterLightLayer = 21;
    /// <summary>
    /// Order matters here. Both materials are created before SetUpRig, because SetUpRig calls
    /// LoadEyes, which places m_skinMaterial and m_eyeMaterial on the eye renderers.
    /// </summary>
    private void Start()
    {
        if (m_skinTexture == null)
        {
            m_skinAsset = ResourceManager.Instance.AddReference(ResourceManager.AssetTypes.Texture, 165);
            m_skinTexture = (Texture)m_skinAsset.LoadedObject;
            m_skinMaterial = new Material(ResourceManager.Instance.GetShaderForID(1));
            m_skinMaterial.mainTexture = m_skinTexture;
            m_skinMaterial.color = new Color(0.5647059f, 0.4745098f, 0.4745098f);
        }

        if (m_eyeMaterial == null)
        {
            m_eyeAsset = ResourceManager.Instance.AddReference(ResourceManager.AssetTypes.Texture, 175);
            Texture eyeTex = (Texture)m_eyeAsset.LoadedObject;
            m_eyeMaterial = new Material(ResourceManager.Instance.GetShaderForID(1));
            m_eyeMaterial.mainTexture = eyeTex;
            m_eyeMaterial.color = new Color(0.5647059f, 0.4745098f, 0.4745098f);
        }

        SetUpRig();

        if (ResourceManager.Instance != null)
        {
            
        }

        // Reuses an existing NewCharacter component or adds one, then hands it this model.
        NewCharacter character = gameObject.GetComponent<NewCharacter>();

        if (character == null)
        {
            character = gameObject.AddComponent<NewCharacter>();
        }
        
        if (character != null)
        {
            character.ModelLoaded(this);
        }

        // Runs after the rig and eyes exist, so the whole hierarchy built so far ends up on
        // CharacterLightLayer.
        NGUITools.SetLayer(gameObject, CharacterLightLayer);
    }

    /// <summary>
    /// Releases the old skin texture reference, looks up the SkinType for newSkinID and references
    /// its TextureID, then builds a fresh m_skinMaterial. The previous material is kept in m only
    /// so its mainTexture can identify which slots to replace.
    /// </summary>
    internal void UpdateSkin(int newSkinID)
    {      
        Utils.DebugLog(" UpdateSkin = " + newSkinID);
        ResourceManager.Instance.RemoveReference(m_skinAsset);
        SkinType skinType = ResourceManager.Instance.GetSkinForID(newSkinID);
        m_skinAsset = ResourceManager.Instance.AddReference(ResourceManager.AssetTypes.Texture, skinType.TextureID);
        m_skinTexture = (Texture)m_skinAsset.LoadedObject;
        Material m = m_skinMaterial;
        m_skinMaterial = new Material(ResourceManager.Instance.GetShaderForID(1));
        m_skinMaterial.mainTexture = m_skinTexture;
        m_skinMaterial.color = new Color(0.5647059f, 0.4745098f, 0.4745098f);
        // Walks backwards so that removing a destroyed renderer (which compares equal to null)
        // does not shift entries still to be visited. Each live renderer gets a new array. For
        // example, with three shared materials where only slot 1 has the old skin texture, slot 1
        // gets the new m_skinMaterial and slots 0 and 2 are copied unchanged. The array is then
        // assigned back as a whole.
        for (int i = m_skinnedRenderers.Count - 1; i >= 0; i--)
        {
            Renderer skinnedRenderer = m_skinnedRenderers[i]; 
            if (skinnedRenderer == null)
            {
                m_skinnedRenderers.Remove(skinnedRenderer);
                continue;
            }
            Material[] newMaterials = new Material[skinnedRenderer.sharedMaterials.Length];
            for (int j = 0; j < newMaterials.Length; j++)
            {
                Material returnedMaterial = skinnedRenderer.sharedMaterials[j];
                if (returnedMaterial.mainTexture == m.mainTexture)
                {
                    newMaterials[j] = m_skinMaterial;
                }
                else
                {
                    newMaterials[j] = returnedMaterial;
                }
            }
            skinnedRenderer.sharedMaterials = newMaterials;
        }
    }

    /// <summary>
    /// Follows the same steps as UpdateSkin for the eye texture. It swaps the asset reference via
    /// GetEyeForID, builds a new m_eyeMaterial, and replaces every slot in m_eyeRenderers whose
    /// texture matches oldMaterial.mainTexture.
    /// </summary>
    internal void UpdateEyes(int newEyeID)
    {
        Utils.DebugLog(" UpdateEyes = " + newEyeID);
        ResourceManager.Instance.RemoveReference(m_eyeAsset);
        SkinType eyeType = ResourceManager.Instance.GetEyeForID(newEyeID);
        m_eyeAsset = ResourceManager.Instance.AddReference(ResourceManager.AssetTypes.Texture, eyeType.TextureID);
        Utils.DebugLog("eye asset=" + m_eyeAsset);
        Texture eyeTexture = (Texture)m_eyeAsset.LoadedObject;

        Material oldMaterial = m_eyeMaterial;
        m_eyeMaterial = new Material(ResourceManager.Instance.GetShaderForID(1));
        m_eyeMaterial.mainTexture = eyeTexture;
        m_eyeMaterial.color = new Color(0.5647059f, 0.4745098f, 0.4745098f);
        for (int i = m_eyeRenderers.Count - 1; i >= 0; i--)
        {
            Renderer eyeRenderer = m_eyeRenderers[i];
            if (eyeRenderer == null)
            {
                m_eyeRenderers.Remove(eyeRenderer);
                continue;
            }
            Material[] newMaterials = new Material[eyeRenderer.sharedMaterials.Length];
            for (int j = 0; j < newMaterials.Length; j++)
            {
                Material returnedMaterial = eyeRenderer.sharedMaterials[j];
                if (returnedMaterial.mainTexture == oldMaterial.mainTexture)
                {
                    newMaterials[j] = m_eyeMaterial;
                }
                else
                {
                    newMaterials[j] = returnedMaterial;
                }
            }
            eyeRenderer.sharedMaterials = newMaterials;
        }
    }

    /// <summary>
    /// Does its work only while rig is null, so AddPiece and AddPieceFromComponent can call it
    /// freely. The first call loads the rig prefab from Resources, instantiates it and configures
    /// it.
    /// </summary>
    internal void SetUpRig()
    {
        if (rig == null)
        {
            UnityEngine.Object obj = Resources.Load("Avatars/Models/Rig/FairyRig");
            
            rig = (GameObject)Instantiate(obj);
            Animator anim = null;
            // The Animator may sit on the rig root or on a child. AlwaysAnimate keeps it updating
            // even when the renderers are off-screen.
            anim = rig.GetComponent<Animator>();
            if (anim == null)
            {               
                anim = rig.GetComponentInChildren<Animator>();
            }
            anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;

            RuntimeAnimatorController ctrl = (RuntimeAnimatorController)Resources.Load("testController");
            anim.runtimeAnimatorController = ctrl;

            rig.transform.parent = base.gameObject.transform;
            rig.transform.parent = rig.gameObject.transform;
            rig.transform.localRotation = Quaternion.identity;
            rig.transform.localScale = new Vector3(1f, 1f, 1f);
            rig.transform.localPosition = new Vector3(0f, 0f, 0f);
            // The list holds the rig root plus every descendant, since GetComponentsInChildren
            // includes the object's own Transform. It must be filled before LoadEyes, which looks
            // bones up in it.
            this.bones = new List<Transform>(rig.gameObject.GetComponentsInChildren<Transform>());
            this.LoadEyes();
            anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }
    }

    /// <summary>
    /// Loads the eye prefab and moves six named children onto named rig bones. Each gets zero local
    /// position and rotation and a uniform scale of 100. The four meshes handled first get
    /// m_skinMaterial in slot 0 and are added to m_skinnedRenderers. The two pupil objects get
    /// m_eyeMaterial as their only shared material and go into m_eyeRenderers. Nothing happens if
    /// the prefab fails to load.
    /// </summary>
    internal void LoadEyes()
    {
        UnityEngine.Object obj = Resources.Load("Avatars/Models/Eyes/Fairy_Eyes_5");
        Utils.DebugLog("load eyes " + obj + " layer=" + CharacterLightLayer);
        if (obj != null)
        {
            float scale = 100f;
            // Working copy of the rig bones, used for every bone lookup in this method.
            List<Transform> bonesToUse = new List<Transform>(this.bones);
            GameObject eyes = (GameObject)Instantiate(obj);
            Material[] mats = null;
            MeshRenderer found = null;
            Renderer eyesFound = null;
            Material[] mats2 = null;
            Transform b = this.GetBoneForName("bn_eyeopen_R01", bonesToUse);
            GameObject g = FindObjForName(eyes, "FemaleREye01", true);
            g.transform.parent = b;
            g.transform.localPosition = new Vector3(0f, 0f, 0f);
            g.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            g.transform.localScale = new Vector3(scale, scale, scale);
            g.layer = CharacterLightLayer;
            found = g.GetComponentInChildren<MeshRenderer>();
            // The materials property returns a copy of the renderer's array. Slot 0 is replaced in
            // that copy and the whole array is written back.
            mats = found.materials;
            mats[0] = m_skinMaterial;
            found.materials = mats;
            m_skinnedRenderers.Add(found);
            b = this.GetBoneForName("bn_eyeclose_R01", bonesToUse);
            GameObject g2 = FindObjForName(eyes, "FemaleREye02", true);
            g2.transform.parent = b;
            g2.transform.localPosition = new Vector3(0f, 0f, 0f);
            g2.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            g2.transform.localScale = new Vector3(scale, scale, scale);
            g2.layer = CharacterLightLayer;
            found = g2.GetComponentInChildren<MeshRenderer>();
            mats = found.materials;
            mats[0] = m_skinMaterial;
            found.materials = mats;
            m_skinnedRenderers.Add(found);
            b = this.GetBoneForName("bn_eyeclose_L01", bonesToUse);
            GameObject g3 = FindObjForName(eyes, "FemaleLEye02", true);
            g3.transform.parent = b;
            g3.transform.localPosition = new Vector3(0f, 0f, 0f);
            g3.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            g3.transform.localScale = new Vector3(scale, scale, scale);
            g3.layer = CharacterLightLayer;
            found = g3.GetComponentInChildren<MeshRenderer>();
            mats = found.materials;
            mats[0] = m_skinMaterial;
            found.materials = mats;
            m_skinnedRenderers.Add(found);
            b = this.GetBoneForName("bn_eyeopen_L01", bonesToUse);
            GameObject g4 = FindObjForName(eyes, "FemaleLEye01", true);
            g4.transform.parent = b;
            g4.transform.localPosition = new Vector3(0f, 0f, 0f);
            g4.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            g4.transform.localScale = new Vector3(scale, scale, scale);
            g4.layer = CharacterLightLayer;
            found = g4.GetComponentInChildren<MeshRenderer>();
            mats = found.materials;
            mats[0] = m_skinMaterial;
            found.materials = mats;
            m_skinnedRenderers.Add(found);
            b = this.GetBoneForName("bn_eyeopen_R01", bonesToUse);
            GameObject g5 = FindObjForName(eyes, "FemaleRPupil01", true);
            g5.transform.parent = b;
            g5.transform.localScale = new Vector3(scale, scale, scale);
            g5.transform.localPosition = new Vector3(0f, 0f, 0f);
            g5.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            g5.layer = CharacterLightLayer;
            eyesFound = g5.GetComponentInChildren<Renderer>();
            mats2 = new Material[1];
            mats2[0] = m_eyeMaterial;
            eyesFound.sharedMaterials = mats2;
            m_eyeRenderers.Add(eyesFound);
            b = this.GetBoneForName("bn_eyeopen_L01", bonesToUse);
            GameObject g6 = FindObjForName(eyes, "FemaleLPupil01", true);
            g6.transform.parent = b;
            g6.transform.localPosition = new Vector3(0f, 0f, 0f);
            g6.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            g6.transform.localScale = new Vector3(scale, scale, scale);
            g6.layer = CharacterLightLayer;
            eyesFound = g6.GetComponentInChildren<Renderer>();
            mats2 = new Material[1];
            mats2[0] = m_eyeMaterial;
            eyesFound.sharedMaterials = mats2;
            m_eyeRenderers.Add(eyesFound);
            // Every used child has already been reparented onto rig bones, so destroying the
            // leftover prefab instance leaves them in place.
            UnityEngine.Object.Destroy(eyes);
        }
    }

    /// <summary>
    /// Searches depth-first, comparing each child's name before descending into that child, so a
    /// match higher in an earlier branch wins. Returns null when nothing matches. With
    /// bSearchInChildren false it ignores go and falls back to a scene-wide GameObject.Find.
    /// </summary>
    private static GameObject FindObjForName(GameObject go, string nameToFind, bool bSearchInChildren)
    {
        if (bSearchInChildren)
        {
            Transform transform = go.transform;
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform childTransform = transform.GetChild(i);
                if (childTransform.gameObject.name == nameToFind)
                {
                    return childTransform.gameObject;
                }
                GameObject result = FindObjForName(childTransform.gameObject, nameToFind, bSearchInChildren);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
        return GameObject.Find(nameToFind);
    }

    /// <summary>
    /// Only queues the appearance. The new Appearance starts as NotLoaded and the next Update loads
    /// it. When apptemplate is null, it returns null and leaves m_modelChanged untouched.
    /// </summary>
    internal Appearance AddAppearanceTemplate(AppearanceTemplate apptemplate, int bodyPart, Vector3 offset, Vector3 rotation, Vector3 scale)
    {
        if (apptemplate != null)
        {
            Appearance returnAppearance = new Appearance(apptemplate, offset, rotation, scale);
            m_appearanceList.Add(returnAppearance);
            m_modelChanged = true;
            return returnAppearance;
        }
        return null;
    }

    /// <summary>
    /// Marks every appearance whose template ID equals appID as ToBeDestroyed and returns the last
    /// one marked, or null if none match. Entries stay in m_appearanceList until the next Update
    /// tears them down.
    /// </summary>
    internal Appearance RemoveAppearanceTemplate(int appID)
    {
        Appearance removedAppeared = null;
        for (int i = 0; i < m_appearanceList.Count; i++)
        {
            Appearance actualApearance = m_appearanceList[i];
            if (actualApearance.AppTemplate.AppearanceTemplateID == appID)
            {
                removedAppeared = actualApearance;
                removedAppeared.SetStatus(Appearance.Status.ToBeDestroyed);
                m_modelChanged = true;
            }
        }
        return removedAppeared;
    }

    /// <summary>
    /// Called from Appearance.LoadAppearance for one component. It instantiates the component's
    /// model through AddPieceFromComponent, then gives each resulting renderer one new material per
    /// ModelComponentMaterialTemplate. Every texture reference taken here is appended to
    /// loadedAssets, so the owning Appearance releases it in Destroy. Each renderer's GameObject
    /// appears once in the returned list, for the Appearance to destroy later.
    /// </summary>
    internal List<GameObject> UpdateElementAndMaterial(ModelComponentTemplate componentTemplate, List<LoadedAsset> loadedAssets, Vector3 offset, Vector3 rotation, Vector3 scale)
    {
        List<GameObject> returnList = new List<GameObject>();
        Renderer[] renderers = AddPieceFromComponent(componentTemplate.ModelID, loadedAssets, componentTemplate, offset, rotation, scale);
        Texture texture = m_skinTexture;
        List<ModelComponentMaterialTemplate> materials = componentTemplate.Materials;
        if (renderers != null)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer renderer = renderers[i];
                Renderer skinny = renderer.renderer;
                // The slot count follows the template, not the mesh. A component with two material
                // templates and a model with three renderers gives each renderer a two-slot array
                // and takes six texture references.
                Material[] usedMaterials = new Material [materials.Count];
                for (int j = 0; j < materials.Count; j++)
                {
                    ModelComponentMaterialTemplate mat = materials[j];
                    Shader shader = ResourceManager.Instance.GetShaderForID(mat.ShaderID);
                    Material newMat = new Material(shader);
                    usedMaterials[j] = newMat;
                    LoadedAsset asset = ResourceManager.Instance.AddReference(ResourceManager.AssetTypes.Texture, mat.Texture1);
                    if (loadedAssets != null)
                    {
                        loadedAssets.Add(asset);
                    }
                    // A texture found for Texture1 wins. Only when no asset comes back and the
                    // template UsesSkin is the slot switched to the shared m_skinMaterial. That
                    // renderer is registered once in m_skinnedRenderers, so UpdateSkin can swap it
                    // later.
                    if (asset != null)
                    { 
                        newMat.mainTexture = (Texture)asset.LoadedObject; 
                    }
                    else if (mat.UsesSkin)
                    {
                        usedMaterials[j] = m_skinMaterial;
                        newMat.mainTexture = texture; 

                        if (!m_skinnedRenderers.Contains(renderer))
                        {
                            m_skinnedRenderers.Add(renderer);
                        }
                    }
                    newMat.color = new Color(0.5647059f, 0.4745098f, 0.4745098f);
                }
                skinny.sharedMaterials = usedMaterials;
                if (!returnList.Contains(renderer.gameObject))
                {
                    returnList.Add(renderer.gameObject);
                }
            }
        }

        return returnList;
    }

    /// <summary>
    /// Alternates between appearance templates 11 and 12. Each call marks the current one for
    /// removal, queues the other and flips partChanged; both changes take effect in the next
    /// Update.
    /// </summary>
    public void ChangeTest()
    {
        if (partChanged)
        {			
            RemoveAppearanceTemplate(12);
            AddAppearanceTemplate(ResourceManager.Instance.GetAppearanceForID(11), -1, NormalOffset, NormalRotation, Vector3.one);
            partChanged = false;
        }
        else
        {
            RemoveAppearanceTemplate(11);
            AddAppearanceTemplate(ResourceManager.Instance.GetAppearanceForID(12), -1, NormalOffset, NormalRotation, Vector3.one);
            partChanged = true;
        }
    }

    /// <summary>
    /// Loads a prefab by Resources path and parents each SkinnedMeshRenderer's GameObject under the
    /// rig with an identity local transform. It remaps the renderer's bones onto the rig's and puts
    /// it on CharacterLightLayer. The prefab root is destroyed afterwards, and the renderers array
    /// is returned.
    /// </summary>
    private SkinnedMeshRenderer[] AddPiece(string objName)
    {
        this.SetUpRig();
        UnityEngine.Object obj = Resources.Load(objName);
        GameObject newObj = (GameObject)Instantiate(obj);
        SkinnedMeshRenderer[] renderers = newObj.GetComponentsInChildren<SkinnedMeshRenderer>();
        List<GameObject> returnList = new List<GameObject>(renderers.Length);
        for (int i = 0; i < renderers.Length; i++)
        {
            SkinnedMeshRenderer renderer = renderers[i];
            GameObject rendererObj = renderer.gameObject;
            if (rendererObj == null)
            {
                Utils.DebugLog("newObj==null");
            }
            if (rendererObj.transform == null)
            {
                Utils.DebugLog("newObj.transform");
            }
            if (rig == null)
            {
                Utils.DebugLog("rig==null");
            }
            rendererObj.transform.parent = this.rig.transform;
            rendererObj.transform.localRotation = Quaternion.identity;
            rendererObj.transform.localScale = new Vector3(1f, 1f, 1f);
            rendererObj.transform.localPosition = new Vector3(0f, 0f, 0f);
            Transform[] renderBones = renderer.bones;
            // Bones are matched by name against a working copy of the rig list. Each matched bone
            // is removed from the copy, so if two of the mesh's bones share a name they map to two
            // different rig bones, in list order.
            List<Transform> bonesToUse = new List<Transform>(this.bones);
            Transform[] newBones = new Transform[renderer.bones.Length];
            Transform rootBone = this.GetBoneForName(renderer.rootBone.gameObject.name, bonesToUse);
            for (int j = 0; j < renderBones.Length; j++)
            {
                newBones[j] = this.GetBoneForName(renderBones[j].gameObject.name, bonesToUse);
                bonesToUse.Remove(newBones[j]);
            }
            renderer.rootBone = rootBone;
            renderer.bones = newBones;
            if (!returnList.Contains(renderer.gameObject))
            {
                returnList.Add(renderer.gameObject);
            }
            renderer.gameObject.layer = this.CharacterLightLayer;
        }
        UnityEngine.Object.Destroy(newObj);
        return renderers;
    }

    /// <summary>
    /// Takes a Model reference for modelID, records it in loadedAssets, instantiates the model and
    /// moves every Renderer in it onto the rig. When AttachToBone is greater than zero, the
    /// renderer goes under the rig bone whose name ResourceManager gives for that ID; otherwise it
    /// stays under the rig root.
    /// </summary>
    private Renderer[] AddPieceFromComponent(int modelID, List<LoadedAsset> loadedAssets, ModelComponentTemplate componentTemplate, Vector3 offset, Vector3 rotation, Vector3 scale)
    {
        this.SetUpRig();
        LoadedAsset asset = ResourceManager.Instance.AddReference(ResourceManager.AssetTypes.Model, modelID);
        if (loadedAssets != null)
        {
            loadedAssets.Add(asset);
        }
        UnityEngine.Object obj = asset.LoadedObject;
        if (obj == null)
        {
            Debug.LogError("couldn't load model " + modelID);
        }
        GameObject newObj = (GameObject)Instantiate(obj);
        Renderer[] renderers = newObj.GetComponentsInChildren<Renderer>();
        List<GameObject> returnList = new List<GameObject>(renderers.Length);
        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer renderer = renderers[i];
            GameObject rendererObj = renderer.gameObject;
            if (rendererObj == null)
            {
                Utils.DebugLog("newObj==null");
            }
            if (rendererObj.transform == null)
            {
                Utils.DebugLog("newObj.transform");
            }
            if (rig == null)
            {
                Utils.DebugLog("rig==null");
            }
            rendererObj.transform.parent = this.rig.transform;

            if (componentTemplate.AttachToBone > 0)
            {
                string name = ResourceManager.Instance.GetBoneNameForID(componentTemplate.AttachToBone);
                Transform t = GetBoneForName(name, bones);
                rendererObj.transform.parent = t;
                Utils.DebugLog("updating location " + scale.x);
            }

            // The parent is set first, so rotation, scale and offset apply as local values
            // relative to the rig or the chosen bone.
            rendererObj.transform.localEulerAngles = rotation;
            rendererObj.transform.localScale = scale;
            rendererObj.transform.localPosition = offset;

            // When the prefab root itself carries a renderer, that root has just been moved onto
            // the rig, so newObj is cleared to stop it being destroyed below.
            if (renderer.gameObject == newObj)
            {
                newObj = null;
            }
            // Only skinned meshes need bone remapping. Their root bone and bone array are replaced
            // with rig Transforms of the same names, using the same remove-as-matched lookup as
            // AddPiece.
            SkinnedMeshRenderer sktest = renderer.gameObject.GetComponent<SkinnedMeshRenderer>();
            if (sktest != null)
            {
                Transform[] renderBones = sktest.bones;
                List<Transform> bonesToUse = new List<Transform>(this.bones);
                Transform[] newBones = new Transform[sktest.bones.Length];
                Transform rootBone = this.GetBoneForName(sktest.rootBone.gameObject.name, bonesToUse);
                for (int j = 0; j < renderBones.Length; j++)
                {
                    newBones[j] = this.GetBoneForName(renderBones[j].gameObject.name, bonesToUse);
                    bonesToUse.Remove(newBones[j]);
                }
                sktest.rootBone = rootBone;
                sktest.bones = newBones;
            }
            if (!returnList.Contains(renderer.gameObject))
            {
                returnList.Add(renderer.gameObject);
            }
            renderer.gameObject.layer = this.CharacterLightLayer;
        }
        // With its renderer children moved out, the remaining prefab root is destroyed.
        if (newObj != null)
        {
            UnityEngine.Object.Destroy(newObj);
        }
        return renderers;
    }

    /// <summary>
    /// Scans the list in order and returns the first entry with the given name, skipping entries
    /// that are null or destroyed. Returns null when no name matches.
    /// </summary>
    private Transform GetBoneForName(string name, List<Transform> oldbones)
    {
        for (int i = 0; i < oldbones.Count; i++)
        {
            if (oldbones[i] != null && oldbones[i].gameObject.name == name)
            {
                Transform returnBone = oldbones[i];
                return returnBone;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the full rig bone list captured in SetUpRig.
    /// </summary>
    internal Transform GetBoneForName(string name)
    {
        return this.GetBoneForName(name, this.bones);
    }

    /// <summary>
    /// Processes the queue only when m_modelChanged is set. Iterating backwards lets an appearance
    /// be removed without skipping the next one. NotLoaded entries are built, ToBeDestroyed entries
    /// release their assets and objects and leave the list, and Loaded entries are left alone. An
    /// appearance added and then removed before this runs is destroyed without ever loading, and
    /// its lists are simply empty.
    /// </summary>
    private void Update()
    {
        if (m_modelChanged)
        {
            for (int i = m_appearanceList.Count - 1; i >= 0; i--)
            {
                Appearance appearance = m_appearanceList[i];
                if (appearance.CurrentStatus == Appearance.Status.NotLoaded)
                {
                    appearance.LoadAppearance(this);
                }
                else if (appearance.CurrentStatus == Appearance.Status.ToBeDestroyed)
                {
                    appearance.Destroy();
                    m_appearanceList.Remove(appearance);
                }
            }
            m_modelChanged = false;
        }
    }
}
