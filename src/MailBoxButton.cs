using UnityEngine;

/// <summary>
/// One row of the mailbox: who sent what, a checkbox and a button that accepts this item alone.
/// </summary>
public class MailBoxButton : MonoBehaviour
{
	public UILabel textLabel;
	public UIToggle checkbox;
	public UIButton acceptButton;

	private MailboxItem item;

	public bool Selected
	{
		get { return checkbox != null && checkbox.value; }
		set
		{
			if (checkbox != null)
				checkbox.value = value;
		}
	}

	public MailboxItem GetMailboxItem()
	{
		return item;
	}

	public void SetItem(MailboxItem mail)
	{
		item = mail;
		if (textLabel != null)
			textLabel.text = string.IsNullOrEmpty(mail.message) ? mail.type + " " + (mail.sender ?? mail.senderUid) : mail.message;
		if (acceptButton != null)
			EventDelegate.Set(acceptButton.onClick, AcceptSingle);
	}

	/// <summary>
	/// Rows stack downwards from the top, paddingY apart.
	/// </summary>
	public void SetPosition(int i, int paddingY)
	{
		transform.localPosition = new Vector3(0, -i * paddingY, 0);
	}

	void AcceptSingle()
	{
		MailBoxPopup popup = GetComponentInParent<MailBoxPopup>();
		if (popup != null)
			popup.AcceptSingle(this);
	}
}
