using System;
using UnityEngine;
using UnityEngine.UI;
using ixroRex;

/// <summary>
/// A popup message: a notice with one button, or a confirm box with OK and Cancel.
/// </summary>
public class MessageBoxPopupScr : PopupScr
{
	public enum MessageBoxType
	{
		notice,
		confirm
	}

	public Text txtMessage;

	public GameObject goCancelButton;

	public Action onOk;

	public Action onClose;

	/// <summary>
	/// A notice whose callback runs when its one button closes it; the callback may be null.
	/// </summary>
	public static void ShowMessageBox(string message, Action callback)
	{
		MessageBoxPopupScr messageBox = Utility.OpenPopup(ResourceManager.messageBox).GetComponent<MessageBoxPopupScr>();
		messageBox.InitMe(MessageBoxType.notice, message);
		messageBox.onOk = callback;
		messageBox.onClose = callback;
	}

	public void InitMe(MessageBoxType type, string message)
	{
		txtMessage.text = message;
		goCancelButton.SetActive(type == MessageBoxType.confirm);
	}

	public void OnOkClick()
	{
		Close();
		if (onOk != null)
		{
			onOk();
		}
	}

	public void OnCloseClick()
	{
		Close();
		if (onClose != null)
		{
			onClose();
		}
	}
}
