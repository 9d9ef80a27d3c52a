/*
 * Looks up avatar items by body category and loads their icon textures, materials and accessory
 * prefabs from Unity's Resources folders. The item lookups read twelve per-category lists of
 * AvatarItemResource, which are filled in Awake in the other part of this partial class and are
 * still null before Awake has run. Each method switches on eBodyCategory, either to choose one of
 * those lists and search it by name, or to build a path under "Avatars/" and call Resources.Load.
 * Materials are cached per category in lists created on first use, so a repeated request returns
 * the already loaded Material instead of loading it again.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class ResourcesAvatar : MonoBehaviour {
    /// <summary>
    /// One list per eBodyCategory, each allocated in Awake and filled there from either the
    /// hardcoded entries or PreloadAvatarItems; an item's position in its list is the value
    /// GetItemIndex reports.
    /// </summary>
    private List<AvatarItemResource> avatarTops;
    private List<AvatarItemResource> avatarLegs;
    private List<AvatarItemResource> avatarSkirts;
    private List<AvatarItemResource> avatarFeet;
    private List<AvatarItemResource> avatarFaces;
    private List<AvatarItemResource> avatarEyes;
    private List<AvatarItemResource> avatarHair;
    private List<AvatarItemResource> avatarSkins;
    private List<AvatarItemResource> avatarBracelets;
    private List<AvatarItemResource> avatarWatches;
    private List<AvatarItemResource> avatarNecklaces;
    private List<AvatarItemResource> avatarGlasses;

    // Caches of the materials already loaded for each category
    private List<Material> matTops;
    /// <summary>
    /// Unlike the item lists, these caches start null and are created by GetItemMaterial the first
    /// time their category is requested; only the eight body-part categories have one, since
    /// GetItemMaterial has no case for accessories.
    /// </summary>
    private List<Material> matLegs;
    private List<Material> matSkirts;
    private List<Material> matFeet;
    private List<Material> matFaces;
    private List<Material> matEyes;
    private List<Material> matHair;
    private List<Material> matSkins;

    /// <summary>
    /// Holds the texture from the latest GetIconTexture call and is overwritten on every call,
    /// including with null when the load misses, so the returned value is the one to use.
    /// </summary>
    private Texture2D tex;
    /// <summary>
    /// Scratch slot for the material just loaded in GetItemMaterial; the loaded materials that are
    /// kept live in the per-category caches, not here.
    /// </summary>
    private Material mat;
    /// <summary>
    /// Assigned in Awake, so it is null until that has run; if several ResourcesAvatar components
    /// wake, the last one assigned is the one other code reaches.
    /// </summary>
    public static ResourcesAvatar instance = null;

    // Returns a list of loaded AvatarItemResource objects
    public List<AvatarItemResource> GetAvatarDataList (eBodyCategory category) {
        // Returns the list object itself, so anything a caller adds or removes changes what every
        // other lookup sees; a category with no case below falls through to null.
        switch (category) {
        case eBodyCategory.TOP:
            return avatarTops;
        case eBodyCategory.LEGS:
            return avatarLegs;
        case eBodyCategory.SKIRT:
            return avatarSkirts;
        case eBodyCategory.FEET:
            return avatarFeet;
        case eBodyCategory.FACE:
            return avatarFaces;
        case eBodyCategory.EYES:
            return avatarEyes;
        case eBodyCategory.HAIR:
            return avatarHair;
        case eBodyCategory.SKIN:
            return avatarSkins;
        case eBodyCategory.BRACELET:
            return avatarBracelets;
        case eBodyCategory.WATCH:
            return avatarWatches;
        case eBodyCategory.NECKLACE:
            return avatarNecklaces;
        case eBodyCategory.GLASSES:
            return avatarGlasses;
        }
        return null;
    }

    // Returns the specified AvatarItemResouce.
    public AvatarItemResource GetAvatarItemResource (eBodyCategory category, string textureName) {
        List<AvatarItemResource> list = null;
        switch (category) {
        case eBodyCategory.TOP:
            list = avatarTops;
            break;
        case eBodyCategory.LEGS:
            list = avatarLegs;
            break;
        case eBodyCategory.SKIRT:
            list = avatarSkirts;
            break;
        case eBodyCategory.FEET:
            list = avatarFeet;
            break;
        case eBodyCategory.FACE:
            list = avatarFaces;
            break;
        case eBodyCategory.EYES:
            list = avatarEyes;
            break;
        case eBodyCategory.HAIR:
            list = avatarHair;
            break;
        case eBodyCategory.SKIN:
            list = avatarSkins;
            break;
        case eBodyCategory.BRACELET:
            list = avatarBracelets;
            break;
        case eBodyCategory.WATCH:
            list = avatarWatches;
            break;
        case eBodyCategory.NECKLACE:
            list = avatarNecklaces;
            break;
        case eBodyCategory.GLASSES:
            list = avatarGlasses;
            break;
        }
        // Linear, case-sensitive scan comparing textureName with each item's IconTexture; the
        // first match is returned, so with duplicate icon names the earlier entry wins, and an
        // empty list or no match gives null.
        foreach (AvatarItemResource item in list) {
            if (textureName == item.IconTexture) {
                return item;
            }
        }
        return null;
    }

    // Returns the index of the item in the category whose material matches the given name
    public int GetItemIndex (eBodyCategory category, string itemName) {
        List<AvatarItemResource> list = null;
        switch (category) {
        case eBodyCategory.TOP:
            list = avatarTops;
            break;
        case eBodyCategory.LEGS:
            list = avatarLegs;
            break;
        case eBodyCategory.SKIRT:
            list = avatarSkirts;
            break;
        case eBodyCategory.FEET:
            list = avatarFeet;
            break;
        case eBodyCategory.FACE:
            list = avatarFaces;
            break;
        case eBodyCategory.EYES:
            list = avatarEyes;
            break;
        case eBodyCategory.HAIR:
            list = avatarHair;
            break;
        case eBodyCategory.SKIN:
            list = avatarSkins;
            break;
        case eBodyCategory.BRACELET:
            list = avatarBracelets;
            break;
        case eBodyCategory.WATCH:
            list = avatarWatches;
            break;
        case eBodyCategory.NECKLACE:
            list = avatarNecklaces;
            break;
        case eBodyCategory.GLASSES:
            list = avatarGlasses;
            break;
        }

        // Unlike GetAvatarItemResource, which matches icon names, this compares itemName with each
        // item's AvatarMaterial and returns the first matching position; e.g. if positions 0 and 1
        // hold materials A and B, asking for B returns 1. A category with no case leaves list
        // null, and the search is skipped.
        if (null != list) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i].AvatarMaterial == itemName)
                    return i;
            }
        }
        list = null;
        
        // On any miss, including an empty list or an unmapped category, the method logs and
        // returns 0, the same value as a match on the first item, so the result alone does not
        // show whether a match was found.
        Utils.DebugLog("ResourcesAvatar.GetItemIndex: Item index not found!"); // this shouldn't happen
        return 0;
    }

    // Returns a specified texture from the Resources folder
    public Texture2D GetIconTexture (eBodyCategory category, string textureName) {
        string path = string.Empty;

        // Only an exactly empty name is rejected here; a null name is not equal to string.Empty
        // and goes on to path building.
        if (textureName == string.Empty) {
            Utils.DebugLog("Warning: AppResources : texture name was empty!");
            return null;
        }

        // Each category maps to its own subfolder of Avatars/Textures/ScrollListItems, e.g. (TOP,
        // "IconTop10Style01") loads "Avatars/Textures/ScrollListItems/Tops/IconTop10Style01".
        // Folder names do not follow one rule (Skin, Hair and Feet beside plural Tops, Faces,
        // Watches), so a new category must copy its folder name exactly.
        switch (category) {
        case eBodyCategory.TOP:
            path = "Avatars/Textures/ScrollListItems/Tops/" + textureName;
            break;
        case eBodyCategory.SKIRT:
            path = "Avatars/Textures/ScrollListItems/Skirts/" + textureName;
            break;
        case eBodyCategory.LEGS:
            path = "Avatars/Textures/ScrollListItems/Legs/" + textureName;
            break;
        case eBodyCategory.FEET:
            path = "Avatars/Textures/ScrollListItems/Feet/" + textureName;
            break;
        case eBodyCategory.FACE:
            path = "Avatars/Textures/ScrollListItems/Faces/" + textureName;
            break;
        case eBodyCategory.EYES:
            path = "Avatars/Textures/ScrollListItems/Eyes/" + textureName;
            break;
        case eBodyCategory.HAIR:
            path = "Avatars/Textures/ScrollListItems/Hair/" + textureName;
            break;
        case eBodyCategory.SKIN:
            path = "Avatars/Textures/ScrollListItems/Skin/" + textureName;
            break;
        case eBodyCategory.BRACELET:
            path = "Avatars/Textures/ScrollListItems/Bracelets/" + textureName;
            break;
        case eBodyCategory.WATCH:
            path = "Avatars/Textures/ScrollListItems/Watches/" + textureName;
            break;
        case eBodyCategory.NECKLACE:
            path = "Avatars/Textures/ScrollListItems/Necklaces/" + textureName;
            break;
        case eBodyCategory.GLASSES:
            path = "Avatars/Textures/ScrollListItems/Glasses/" + textureName;
            break;
        }
        // Resources.Load takes a path relative to a Resources folder, without file extension, and
        // gives null when no Texture2D is there; that null is logged below and returned.
        tex = Resources.Load(path, typeof(Texture2D)) as Texture2D;
        if (null != tex) {
            return tex;
        }

        Utils.DebugLog("Warning: ResourcesAvatar couldn't find requested texture! " + textureName);
        return null;
    }

    // Counts the items in a category that have a material assigned
    public int GetNumMaterialsInCategory (eBodyCategory category) {
        int numMats = 0;
        // Counts only items whose AvatarMaterial is not string.Empty, so icon-only entries are
        // excluded while a null AvatarMaterial still counts. BRACELET, WATCH, NECKLACE and GLASSES
        // have no case, so they always give 0 even though their lists are filled.
        switch (category) {
        case eBodyCategory.TOP:
            foreach (AvatarItemResource item in avatarTops) {
                if (item.AvatarMaterial != string.Empty)
                    numMats++;
            }
            break;
        case eBodyCategory.LEGS:
            foreach (AvatarItemResource item in avatarLegs) {
                if (item.AvatarMaterial != string.Empty)
                    numMats++;
            }
            break;
        case eBodyCategory.SKIRT:
            foreach (AvatarItemResource item in avatarSkirts) {
                if (item.AvatarMaterial != string.Empty)
                    numMats++;
            }
            break;
        case eBodyCategory.FEET:
            foreach (AvatarItemResource item in avatarFeet) {
                if (item.AvatarMaterial != string.Empty)
                    numMats++;
            }
            break;
        case eBodyCategory.FACE:
            foreach (AvatarItemResource item in avatarFaces) {
                if (item.AvatarMaterial != string.Empty)
                    numMats++;
            }
            break;
        case eBodyCategory.EYES:
            foreach (AvatarItemResource item in avatarEyes) {
                if (item.AvatarMaterial != string.Empty)
                    numMats++;
            }
            break;
        case eBodyCategory.HAIR:
            foreach (AvatarItemResource item in avatarHair) {
                if (item.AvatarMaterial != string.Empty)
                    numMats++;
            }
            break;
        case eBodyCategory.SKIN:
            foreach (AvatarItemResource item in avatarSkins) {
                if (item.AvatarMaterial != string.Empty)
                    numMats++;
            }
            break;
        }
        return numMats;
    }

    // returns the specified accessory item prefab
    public Transform GetItemPrefab (eBodyCategory category, string prefabName) {
        string path = string.Empty;
        // Only an exactly empty prefab name is rejected with a warning; every other failure below
        // returns null without logging.
        if (prefabName == string.Empty) {
            Utils.DebugLog("Warning: AppResources : prefab name was empty!");
            return null;
        }

        Transform objTransform = null;
        // Only the four accessory categories load anything; any other category leaves objTransform
        // null. Loading a prefab as Transform returns its root transform asset, not a scene
        // instance, e.g. (WATCH, "pfbWatchStyle01") reads
        // "Avatars/Prefabs/Accessories/Watches/pfbWatchStyle01".
        switch (category) {
        case eBodyCategory.BRACELET:
            path = "Avatars/Prefabs/Accessories/Bracelets/" + prefabName;
            objTransform = Resources.Load(path, typeof(Transform)) as Transform;
            break;
        case eBodyCategory.WATCH:
            path = "Avatars/Prefabs/Accessories/Watches/" + prefabName;
            objTransform = Resources.Load(path, typeof(Transform)) as Transform;
            break;
        case eBodyCategory.NECKLACE:
            path = "Avatars/Prefabs/Accessories/Necklaces/" + prefabName;
            objTransform = Resources.Load(path, typeof(Transform)) as Transform;
            break;
        case eBodyCategory.GLASSES:
            path = "Avatars/Prefabs/Accessories/Glasses/" + prefabName;
            objTransform = Resources.Load(path, typeof(Transform)) as Transform;
            break;
        }

        return objTransform;
    }

    // returns the specified item material
    public Material GetItemMaterial(eBodyCategory category, string materialName) {
        string path = string.Empty;
        // Each of the eight body-part cases runs the same steps. It creates that category's cache
        // on first use and returns a cached Material whose name equals materialName. Otherwise it
        // loads from its Avatars/Materials subfolder and adds the result to the cache. A failed
        // load is logged but not cached, so the same missing name is loaded and logged again on
        // every call before control breaks to the final null.
        switch (category) {
        case eBodyCategory.TOP:
            if (matTops == null) {
                matTops = new List<Material>(16);
            }
            // A cache hit depends on the Material's name matching the requested name; a material
            // loaded by Resources.Load carries its asset name, so the second request for
            // "FemaleTop10Style01" is served from matTops.
            if (matTops.Count > 0) {
                foreach (Material m in matTops) {
                    if (m.name == materialName) {
                        return m;
                    }
                }
            }
            path = "Avatars/Materials/Tops/" + materialName;
            // Overwrites the shared mat field; the value is then either added to the cache and
            // returned, or logged as missing when null.
            mat = Resources.Load(path, typeof(Material)) as Material;
            if (null == mat) {
                Utils.DebugLog("Warning: ResourcesAvatar - Material (top) not found!");
            } else {
                matTops.Add(mat);
                return mat;
            }
            break;
        case eBodyCategory.LEGS:
            if (matLegs == null) {
                matLegs = new List<Material>(16);
            }
            if (matLegs.Count > 0) {
                foreach (Material m in matLegs) {
                    if (m.name == materialName) {
                        return m;
                    }
                }
            }
            path = "Avatars/Materials/Legs/" + materialName;
            mat = Resources.Load(path, typeof(Material)) as Material;
            if (null == mat) {
                Utils.DebugLog("Warning: ResourcesAvatar - Material (legs) not found!");
            } else {
                matLegs.Add(mat);
                return mat;
            }
            break;
        case eBodyCategory.SKIRT:
            if (matSkirts == null) {
                matSkirts = new List<Material>(16);
            }
            if (matSkirts.Count > 0) {
                foreach (Material m in matSkirts) {
                    if (m.name == materialName) {
                        return m;
                    }
                }
            }
            path = "Avatars/Materials/Skirts/" + materialName;
            mat = Resources.Load(path, typeof(Material)) as Material;
            if (null == mat) {
                Utils.DebugLog("Warning: ResourcesAvatar - Material (skirt) not found!");
            } else {
                matSkirts.Add(mat);
                return mat;
            }
            break;
        case eBodyCategory.FEET:
            if (matFeet == null) {
                matFeet = new List<Material>(16);
            }
            if (matFeet.Count > 0) {
                foreach (Material m in matFeet) {
                    if (m.name == materialName) {
                        return m;
                    }
                }
            }
            path = "Avatars/Materials/Feet/" + materialName;
            mat = Resources.Load(path, typeof(Material)) as Material;
            if (null == mat) {
                Utils.DebugLog("Warning: ResourcesAvatar - Material (feet) not found!");
            } else {
                matFeet.Add(mat);
                return mat;
            }
            break;
        case eBodyCategory.FACE:
            if (matFaces == null) {
                matFaces = new List<Material>(16);
            }
            if (matFaces.Count > 0) {
                foreach (Material m in matFaces) {
                    if (m.name == materialName) {
                        return m;
                    }
                }
            }
            path = "Avatars/Materials/Faces/" + materialName;
            mat = Resources.Load(path, typeof(Material)) as Material;
            if (null == mat) {
                Utils.DebugLog("Warning: ResourcesAvatar - Material (face) not found!");
            } else {
                matFaces.Add(mat);
                return mat;
            }
            break;
        case eBodyCategory.EYES:
            if (matEyes == null) {
                matEyes = new List<Material>(16);
            }
            if (matEyes.Count > 0) {
                foreach (Material m in matEyes) {
                    if (m.name == materialName) {
                        return m;
                    }
                }
            }
            path = "Avatars/Materials/Eyes/" + materialName;
            mat = Resources.Load(path, typeof(Material)) as Material;
            if (null == mat) {
                Utils.DebugLog("Warning: ResourcesAvatar - Material (eyes) not found!");
            } else {
                matEyes.Add(mat);
                return mat;
            }
            break;
        case eBodyCategory.HAIR:
            if (matHair == null) {
                matHair = new List<Material>(16);
            }
            if (matHair.Count > 0) {
                foreach (Material m in matHair) {
                    if (m.name == materialName) {
                        return m;
                    }
                }
            }
            path = "Avatars/Materials/Hair/" + materialName;
            mat = Resources.Load(path, typeof(Material)) as Material;
            if (null == mat) {
                Utils.DebugLog("Warning: ResourcesAvatar - Material (hair) not found!");
            } else {
                matHair.Add(mat);
                return mat;
            }
            break;
        case eBodyCategory.SKIN:
            if (matSkins == null) {
                matSkins = new List<Material>(16);
            }
            if (matSkins.Count > 0) {
                foreach (Material m in matSkins) {
                    if (m.name == materialName) {
                        return m;
                    }
                }
            }
            path = "Avatars/Materials/Skin/" + materialName;
            mat = Resources.Load(path, typeof(Material)) as Material;
            if (null == mat) {
                // Only the skin warning includes the attempted path in its message.
                Utils.DebugLog("Warning: ResourcesAvatar - Material (skin) (" + path + ") not found!");
            } else {
                matSkins.Add(mat);
                return mat;
            }
            break;
        }
        // Reached for every accessory category, which has no material case, and after any failed
        // load.
        return null;
    }
}
