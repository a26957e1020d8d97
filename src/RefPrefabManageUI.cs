/*
 * Holds one GameObject reference, which LoadAssetBundleAtlas fills with the bundle's main asset.
 */
using UnityEngine;

public class RefPrefabManageUI : MonoBehaviour
{
    public GameObject objectReference;
}
