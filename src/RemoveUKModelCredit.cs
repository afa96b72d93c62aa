/*
 * At start, strips one fixed credit line out of the attached Text, unless the current project type
 * is one particular type.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoveUKModelCredit : MonoBehaviour
{
	private Text txt;

	void Start()
	{
		txt=GetComponent<Text>();
		string s="Ugandan Knuckle model by jdoe";

		if(CurrentProjectType.type==ProjectType.UgandanKnucklesBattleRoyale)
		{}
		else
		{
			txt.text = txt.text.Replace(s,string.Empty);
		}
	}
}
