/*
 * Fetches an asset bundle from URL, or from Unity's cache under version 5, and hands the bundle's
 * main GameObject to the RefPrefabManageUI on refAtlas.
 */
using System.Collections;
using UnityEngine;

public class LoadAssetBundleAtlas : MonoBehaviour
{
    public string URL = "http://203.0.113.10:9000/AtlasGUI.assetbundle";

    private AssetBundle bundleGUI = null;
    private GameObject gobjAtlasGUI = null;
    public GameObject refAtlas;

    private IEnumerator Start()
    {
        WWW www = WWW.LoadFromCacheOrDownload(URL, 5);

        yield return www;

        if (bundleGUI == null)
        {
            bundleGUI = www.assetBundle;
            if (gobjAtlasGUI == null && bundleGUI != null)
            {
                gobjAtlasGUI = bundleGUI.mainAsset as GameObject;
            }
        }

        // If the bundle failed to load, gobjAtlasGUI is still null here, and that null is
        // assigned.
        if (refAtlas)
        {
            refAtlas.GetComponent<RefPrefabManageUI>().objectReference = gobjAtlasGUI;
        }
        www.Dispose();
    }
}
