/*
 * A password prompt for one server entry: SetVisible opens or closes it for an owner and clears
 * the field, and OnPassword passes the typed text to that owner's TryConnect.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialog_Passwd : MonoBehaviour
{ //=======================================================================

	public GameObject window;
	public InputField field_passwd;
	public static Dialog_Passwd singleton;
	UI_ServerItem owner;

	//=======================================================================
	void Awake()
	{ singleton = this; }
	//=======================================================================
	public void SetVisible(bool state, UI_ServerItem owner)
	{
		this.owner = owner;
		field_passwd.text = string.Empty;
		window.SetActive(state);
	}
					//=======================================================================
					public void OnPassword()
					{ string passwd = field_passwd.text;
						// The text is read before SetVisible because that call clears the field,
						// and the owner is held in a local because the field is set to null right
						// after.
						UI_ServerItem target = owner;
						SetVisible(false, owner);
						owner = null;
						if (target != null)
						{
							target.TryConnect(passwd);
						}
					}
//=======================================================================
}
