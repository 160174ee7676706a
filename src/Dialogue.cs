using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The scene's pop-up: a message with an OK button, and a Cancel button for a choice, on a panel
/// that stays hidden until it is used.
/// </summary>
public class Dialogue : MonoBehaviour
{
	public GameObject panel;
	public RectTransform box;				//sized to each message
	public Text messageLabel;
	public Text okLabel;
	public Text cancelLabel;
	public GameObject cancelButtonGO;
	public GameObject[] icons;				//0 the key, 1-4 the difficulties

	private UnityAction onOk;
	private bool backgroundCloses;

	void Awake()
	{
		panel.SetActive(false);
	}

	public static Dialogue Instance()
	{
		return FindObjectOfType<Dialogue>();
	}

	///<summary>A message with OK, which hides it and then runs onOk</summary>
	public void Info(string message, bool backgroundCloses, int width, int height, string okText, UnityAction onOk = null, int icon = -1)
	{
		show(message, backgroundCloses, width, height, okText, onOk, icon);
		cancelButtonGO.SetActive(false);
	}

	///<summary>A question with OK, which hides it and then runs onOk, and Cancel, which only hides it</summary>
	public void Choice(string message, UnityAction onOk, bool backgroundCloses, int width, int height, string okText, string cancelText, int icon = -1)
	{
		show(message, backgroundCloses, width, height, okText, onOk, icon);
		cancelLabel.text = cancelText;
		cancelButtonGO.SetActive(true);
	}

	private void show(string message, bool backgroundCloses, int width, int height, string okText, UnityAction onOk, int icon)
	{
		messageLabel.text = message;
		okLabel.text = okText;
		box.sizeDelta = new Vector2(width, height);
		for (int i = 0; i < icons.Length; i++)
			icons[i].SetActive(i == icon);
		this.onOk = onOk;
		this.backgroundCloses = backgroundCloses;
		panel.SetActive(true);
	}

	public void ok()
	{
		UnityAction action = onOk;
		cancel();
		if (action != null)
			action();
	}

	public void cancel()
	{
		onOk = null;
		panel.SetActive(false);
	}

	///<summary>A tap beside the box closes it, unless its OK must be pressed</summary>
	public void backgroundClicked()
	{
		if (backgroundCloses)
			cancel();
	}
}
