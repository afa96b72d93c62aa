/*
 * Swaps the body texture of a character model by numeric skin id and reads that id back. SetSkin
 * turns an id into a texture through PickTextureById and applies it to the "ugandanv2body" and
 * "ugandanv2body_lowPoly" child renderers when they exist. GetSkinId reverses the mapping by
 * matching the main body's current texture against ids 0 to TEXTURES_COUNT-1. pickTextureForTeam
 * picks from the same texture set by team instead of by id.
 */
using UnityEngine;

public class CharacterFullBodySkins : MonoBehaviour
{
	public Texture texZombie;
	public Texture texRed;
	public Texture texBlue;
	public Texture texYellow;
	public Texture texBlack;
	public Texture texOrange;
	public Texture texGreen;
	public Texture texViolet;

	/// <summary>
	/// Upper bound for the id scan in GetSkinId, set in the inspector; PickTextureById returns null
	/// for ids from 8 upward.
	/// </summary>
	public int TEXTURES_COUNT;

	/// <summary>
	/// Checks sharedMaterial first because reading renderer.material creates a per-renderer
	/// material copy, so a copy is made only when the texture actually differs.
	/// </summary>
	public void	changeTextureIfNeeded( SkinnedMeshRenderer smr,Texture tex )
	{
		if (smr.sharedMaterial.mainTexture!=tex)
		{
			smr.material.mainTexture=tex;
		}
	}

	public void SetSkin( int id )
	{
		CharacterFullBodySkins skins=GetComponent<CharacterFullBodySkins>();

		if (skins!=null)
		{
			Texture ourTexture= skins.PickTextureById(id);

			// A null texture from an unknown id leaves both renderers unchanged.
			if (ourTexture!=null)
			{

				Transform bodyTransform=this.gameObject.transform.Find("ugandanv2body");
				if (bodyTransform!=null)
				{
					changeTextureIfNeeded( bodyTransform.GetComponent<SkinnedMeshRenderer>(),ourTexture);
				}

				Transform body_lowPolyTransform=this.gameObject.transform.Find("ugandanv2body_lowPoly");
				if (body_lowPolyTransform!=null)
				{
					changeTextureIfNeeded( body_lowPolyTransform.GetComponent<SkinnedMeshRenderer>(),ourTexture);
				}
			}

		}
	}

	public int GetSkinId()
	{
		CharacterFullBodySkins skins=GetComponent<CharacterFullBodySkins>();
		
		if (skins!=null)
		{
			
			Transform bodyTransform=this.gameObject.transform.Find("ugandanv2body");
			if (bodyTransform!=null)
			{
				Texture ourTexture=bodyTransform.GetComponent<SkinnedMeshRenderer>().sharedMaterial.mainTexture;

				// The first match wins, so if two fields hold the same texture the lower id is
				// returned; no match or no body child gives -1.
				for (int i=0;i<TEXTURES_COUNT;i++)
				{
					if (PickTextureById(i)==ourTexture)
					{
						return i;
					}
				}
			}


		}

		return -1;
	}

	/// <summary>
	/// Fixed id order: 0 red, 1 blue, 2 zombie, 3 yellow, 4 black, 5 orange, 6 green, 7 violet; any
	/// other id returns null.
	/// </summary>
	internal Texture PickTextureById(int id)
	{

		if (id==0)
		{
			return texRed;
		}

		if (id==1)
		{
			return texBlue;
		}

		if (id==2)
		{
			return texZombie;
		}

		if (id==3)
		{
			return texYellow;
		}

		if (id==4)
		{
			return texBlack;
		}

		if (id==5)
		{
			return texOrange;
		}

		if (id==6)
		{
			return texGreen;
		}

		if (id==7)
		{
			return texViolet;
		}

		return null;
	}

	/// <summary>
	/// Reds get the red texture, Zombies the zombie texture, and every other team falls back to
	/// blue.
	/// </summary>
	internal Texture pickTextureForTeam(AITeam team)
	{
		if (team == AITeam.Reds) {
			return texRed;
		}
		else if (team == AITeam.Zombies) {
			return texZombie;
		} else {
			return texBlue;
		}
	}
}
