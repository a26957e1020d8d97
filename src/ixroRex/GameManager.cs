/*
 * Holds the scene's canvas references and opens confirm message boxes.
 */
using UnityEngine;

using System;
using ixroRex.Map;

namespace ixroRex
{
	public class GameManager : MonoBehaviour
	{
		public Transform canvasChangeScreen;
		public Transform canvasCanvasPopup;
		public static GameManager instance;

		void Awake ()
		{
			// Each Awake overwrites instance, so the most recently awakened GameManager is the one
			// reachable.
			instance = this;
		}

		public void ShowConfirmBox (string displayMessage, Action onOk, Action onClose = null)
		{
			MessageBoxPopupScr messageBoxPop = Utility.OpenPopup (ResourceManager.messageBox).GetComponent<MessageBoxPopupScr> ();
			messageBoxPop.InitMe (MessageBoxPopupScr.MessageBoxType.confirm, displayMessage);
			// Callbacks are set after InitMe; onClose may stay null.
			messageBoxPop.onOk = onOk;
			messageBoxPop.onClose = onClose;
		}
	}
}
