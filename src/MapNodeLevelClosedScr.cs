/*
 * Popup type for a locked level; it adds no behaviour beyond PopupScr.
 */
using UnityEngine;
public class MapNodeLevelClosedScr : PopupScr
{
}
