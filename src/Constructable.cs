using UnityEngine;

public class Constructable : MonoBehaviour
{
	public ItemType type;

	/// <summary>
	/// reqTypes and reqCnts are parallel arrays, so keep them the same length.
	/// </summary>
	public ItemType[] reqTypes=new ItemType[0];
	public  int[] reqCnts= new int[0];

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
