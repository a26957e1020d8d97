/*
 * Static helpers for loading, creating and destroying prefabs from Resources, measuring the
 * camera's visible area, grouping the digits of numbers and opening popups. LoadCreatePrefabAsync
 * runs its load as a coroutine on the given MonoBehaviour and reports through callbacks instead of
 * a return value. OpenPopup parents the new object under GameManager's popup canvas before calling
 * Open on its PopupScr.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;

namespace ixroRex
{
    public class Utility
    {
        /// <summary>
        /// Instance IDs differ between live objects, so this separates objects that share a name.
        /// </summary>
        public static string GetGameObjectIdentity(GameObject go)
        {
            return go.name + "_" + go.GetInstanceID().ToString();
        }

        /// <summary>
        /// For a missing path this logs the path and returns null, so callers must check the
        /// result.
        /// </summary>
        public static UnityEngine.Object LoadRefabs(string path)
        {
            UnityEngine.Object loadedRefab = Resources.Load(path);
            if (loadedRefab == null)
            {
                Debug.Log("Unknow prefab path: " + path);
            }

            return loadedRefab;
        }

        /// <summary>
        /// The cast throws if the object is not a GameObject.
        /// </summary>
        public static GameObject CreatePrefab(UnityEngine.Object obj)
        {
            return (GameObject)UnityEngine.Object.Instantiate(obj);
        }

        public static void LoadCreatePrefabAsync(MonoBehaviour mb, string path, System.Action<int> onProcess, System.Action<GameObject> onSuccess, System.Action<string> onError)
        {
            mb.StartCoroutine(LoadCreatePrefabAsyncByTime(mb, path, onProcess, onSuccess, onError));
        }

        /// <summary>
        /// While loading, reports progress as a whole percent after each frame's yield, so progress
        /// 0.45 gives 45; every callback must be non-null. The new object is named after the path
        /// with slashes turned into underscores, so UI/Shop becomes UI_Shop.
        /// </summary>
        private static IEnumerator LoadCreatePrefabAsyncByTime(MonoBehaviour mb, string path, System.Action<int> onProcess, System.Action<GameObject> onSuccess, System.Action<string> onError)
        {
            Debug.Log("LoadCreatePrefabAsyncByTime => " + path);
            ResourceRequest rr = Resources.LoadAsync(path);
            while (!rr.isDone)
            {
                yield return null;
                onProcess(((int)(rr.progress * 100f)));
            }
            UnityEngine.Object prefab = rr.asset;
            if (prefab == null)
            {
                onError("Fail load prefab at:" + path);
            }
            else
            {
                var newGameObject = (GameObject)UnityEngine.Object.Instantiate(prefab);
                newGameObject.name = path.Replace("/", "_");
                onSuccess(newGameObject);
            }
        }

        public static void DestroyPrefab(GameObject prefab)
        {
            DestroyPrefab(prefab, 0);
        }

        /// <summary>
        /// Null is ignored; a wait of 0 destroys with no delay, and any other value destroys after
        /// waitTime seconds.
        /// </summary>
        public static void DestroyPrefab(GameObject prefab, float waitTime)
        {


            if (prefab == null)
            {
                return;
            }

            if (waitTime == 0)
            {
                GameObject.Destroy(prefab);
            }
            else
            {
                GameObject.Destroy(prefab, waitTime);
            }
        }

        // return boundary of the game layer ( = perfect screen )
        public static void GetCameraBoundary(ref float left, ref float right, ref float top, ref float bottom)
        {
            // Orthographic size is half the view height, so doubling it gives the height in world
            // units, and the width follows from the screen aspect. For example, size 5 at
            // 1920x1080 gives 10 by about 17.78, so left is -8.89, right 8.89, top 5 and bottom
            // -5. The multiplication happens before the division, so the aspect is not lost to
            // integer division.
            float oSize = Camera.main.orthographicSize * 2f;
            float width = oSize * Screen.width / Screen.height;

            left = width / 2f * -1f;
            right = width / 2f;
            top = oSize / 2f;
            bottom = (oSize / 2f) * -1f;
        }

        // return boundary of the game layer ( = perfect screen ) in Unit
        public static Rect2 GetCameraBoundary()
        {
            // Same numbers as the ref overload, packed into a Rect2 in left, right, top, bottom
            // order.
            float oSize = Camera.main.orthographicSize * 2f;
            float width = oSize * Screen.width / Screen.height;

            float left = width / 2f * -1f;
            float right = width / 2f;
            float top = oSize / 2f;
            float bottom = (oSize / 2f) * -1f;

            return new Rect2(left, right, top, bottom);
        }

        // xxx.xxx.xxx
        public static string AddSpareToNumber(int money, string spare)
        {
            try
            {
                string m;
                // Splits off any decimal part, first on ',' and then on '.' if a dot appears;
                // separators are inserted only into arr[0].
                string[] arr = money.ToString().Split(',');
                if (money.ToString().Contains("."))
                {
                    arr = money.ToString().Split('.');
                }
                m = arr[0];
                string s = string.Empty;
                try
                {
                    // Walks the digits from right to left and puts spare before every fourth
                    // character, so 1234567 with "." gives 1.234.567. A leading minus sign gets no
                    // separator, so -123 stays -123.
                    int ma = m.Length - 1;
                    int mi = 0;
                    for (; ma >= 0; ma--)
                    {
                        mi++;
                        if (mi == 4 && m[ma] != '-')
                        {
                            s = spare + s;
                            mi = 1;
                        }
                        s = (m[ma]).ToString() + s;
                    }
                }
                catch
                {
                }

                for (int i = 1; i < arr.Length; i++)
                {
                    s = s + "," + arr[i];
                }


                return s;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Utility -> MoneyProcessor -> AddSpareToMoney : " + ex.Message);
            }
        }

        public static string AddSpareToNumberWithDot(int number)
        {
            return AddSpareToNumber(number, ".");
        }

        /// <summary>
        /// Scale starts at zero, and the object is parented with worldPositionStays false so it
        /// takes the canvas's local space; the prefab must carry a PopupScr.
        /// </summary>
        public static GameObject OpenPopup(GameObject popupPrefab)
        {
            var ob = CreatePrefab(popupPrefab);
            ob.SetActive(true);
            ob.transform.localScale = Vector3.zero;
            ob.transform.SetParent(GameManager.instance.canvasCanvasPopup, false);

            var popup = ob.GetComponent<PopupScr>();
            popup.Open();
            return ob;
        }
    }
}
