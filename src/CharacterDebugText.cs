/*
 * Shows a green, bold, centered text label above an assigned Character, rebuilt every frame with
 * its AI task, enemy, time since seeing the enemy and field of view. The label turns to match the
 * main camera's yaw.
 */
using System;
using UnityEngine;

//==========
public class CharacterDebugText : MonoBehaviour
{
	public Character ch;
	public TextMesh tm;
	
	//======
	void Start () 
	{
		tm = GetComponent<TextMesh>();
		tm.alignment = TextAlignment.Center;
		tm.characterSize = 0.25f;
		tm.fontSize = 50;
		tm.fontStyle = FontStyle.Bold;
		tm.anchor = TextAnchor.MiddleCenter;
		tm.color = Color.green;
	}
	
	//==========
	void Update () 
	{
		if (ch == null)
		{
			return;
		}
	
		int cid = ch.getNetClientId();
		
		// Cleared every frame, so a character without CharacterAI shows an empty label.
		tm.text = string.Empty;
		
        CharacterAI cai = ch.GetComponent<CharacterAI>();
		if (cai != null)
		{
			tm.text += "currentTask: " + cai.currentTask + Environment.NewLine;
			
			
			if (cai.enemy == null)
			{
				tm.text += "Enemy: null" + Environment.NewLine;
			}
			else
			{
				tm.text += "Enemy: " + cai.enemy + Environment.NewLine;
			}
			
			tm.text += "timeSinceSeenEnemy: " + cai.timeSinceSeenEnemy + Environment.NewLine;
			tm.text += "fov: " + cai.fieldOfView + Environment.NewLine;
		}
		
		
		Camera c = Camera.main;
		if (c != null)
		{	
			Vector3 e = Vector3.zero;
			// Only the yaw is copied, so the label stays upright while facing the camera's
			// direction.
			e.y = c.transform.eulerAngles.y;

			transform.eulerAngles = e;
		}
	}
}
