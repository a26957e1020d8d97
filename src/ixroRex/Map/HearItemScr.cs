/*
 * Shows one heart slot as full or empty; InitMe clears both images first so exactly one is visible
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ixroRex.Map
{
	public class HearItemScr : MonoBehaviour
	{
		public Image imgHeartFull;
		public Image imgHeartEmpty;

		public void HideAll ()
		{
			imgHeartFull.gameObject.SetActive (false);
			imgHeartEmpty.gameObject.SetActive (false);
		}

		public void InitMe (bool hasHeart)
		{
			HideAll ();
			if (hasHeart) {
				imgHeartFull.gameObject.SetActive (true);
			} else {
				imgHeartEmpty.gameObject.SetActive (true);
			}
		}
	}
}
