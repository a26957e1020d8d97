/*
 * Loads a GUI atlas bundle from StreamingAssets on first use and exposes its main GameObject and
 * its ManageSpriteUI sprite list through a lazily created singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadUIAssetBundle : ScriptableObject
{
    private AssetBundle assetbundle;
    private GameObject gobj;
    private List<Sprite> listUI;
    private Texture2D texmul;

    private static LoadUIAssetBundle instance;

    public static LoadUIAssetBundle Instance
    {
        get
        {
            if(instance == null)
                instance = CreateInstance("LoadUIAssetBundle") as LoadUIAssetBundle;
            return instance;
        }
    }

	public GameObject loadGameObject(){
		if(gobj == null){
            assetbundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/AtlasGUI.assetbundle");
            if(assetbundle != null){
                assetbundle.LoadAllAssets();
                gobj = assetbundle.mainAsset as GameObject;
                // Unload(false) releases the bundle but keeps loaded assets such as gobj. If
                // loading fails, gobj stays null and the next call retries.
                assetbundle.Unload(false);
            }
		}
		return gobj;
	}

	public List<Sprite> listSpriteUI(){
		if(listUI == null && loadGameObject() != null){
			// Caches a reference to the component's own list, so later changes to that list show
			// here.
			listUI = loadGameObject().GetComponent<ManageSpriteUI>().listUI;
		}
		return listUI;
    }
}
