/*
 * Builds a 16×16 texture of 4×4 colour cells from the shared cloth palette. While picking is on,
 * it maps the pointer position to one cell each frame and reports that cell's palette index to the
 * character screen. OnTap and OnUntap switch picking on and off, and Update switches it off as
 * soon as the pointer leaves the rect. Painting and picking use the same reversed index, so each
 * cell reports the palette entry it was painted with.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ClothColorPicker : MonoBehaviour {
	private static int scale = 1;
	public Texture2D tex;
	private bool allowPicking;
	public Content_Character content_characters;
	/// <summary>
	/// With count 4, Awake sets dsize to 16/4 = 4 pixels per cell side.
	/// </summary>
	int size = 16 * scale;
	int count = 4;
	int dsize;



	public void OnTap()
	{
		allowPicking = true;
	}

	public void OnUntap()
	{
		allowPicking = false;
	}

	void Awake()
	{
		dsize = size/count;
		tex = new Texture2D(size, size);
		tex.filterMode = FilterMode.Point;
		tex.wrapMode = TextureWrapMode.Repeat;
		tex.anisoLevel = 0;
		tex.mipMapBias = 0;
		for (int i = 0; i < size; i++)
		{
			for (int j = 0;j < size;j++)
			{
				// Example: pixel j=5, i=9 gives row 2, column 1 and colorId 9, so the cell is
				// painted with palette entry 16-1-9 = 6.
				int cellRow = i / dsize;
				int cellColumn = j / dsize;
				int colorId = cellRow * count + cellColumn;
				float colr = System_Main.clothColorId [System_Main.clothColorNum-1 - colorId].r;
				float colg = System_Main.clothColorId [System_Main.clothColorNum-1 - colorId].g;
				float colb = System_Main.clothColorId [System_Main.clothColorNum-1 - colorId].b;
				tex.SetPixel (j, i, new Color (1.5f*(colr/255f), 1.5f*(colg/255f), 1.5f*(colb/255f)));
			}
		}
		tex.Apply ();
		GetComponent<RawImage>().texture = tex;

	}


	public void Update()
	{
		if (allowPicking == false)
			return;
		Vector3 point = Input.mousePosition - transform.position;
		point.x = point.x / (transform.lossyScale.x);
		point.y = point.y / (transform.lossyScale.y);
		float dx, dy;
		dx = point.x / GetComponent<RectTransform>().rect.width;
		dy = (point.y / GetComponent<RectTransform>().rect.height);
		dy = -dy;
		if (dx < 0 || dx > 1)
		{
			allowPicking = false;
			return;
		}
		if (dy < 0 || dy > 1)
		{
			allowPicking = false;
			return;
		}
		float x = tex.width * dx;
		float y = tex.height * dy;
		// y was measured downward from the transform position, and flipping it gives the bottom-up
		// row that SetPixel used. Example: dx 0.3, dy 0.1 give x 4.8 and texY 14.4, so row 3,
		// column 1, colorId 13, and entry 2 is reported.
		float texY = tex.height - y;
		float cellRowF = texY / dsize;
		float cellColumnF = x / dsize;
		int cellColumn = (int)cellColumnF;
		int cellRow = (int)cellRowF;
		int colorId = cellRow * count + cellColumn;
		content_characters.OnCharacterColorPickerChangedColor (System_Main.clothColorNum-1 - colorId);
	}
}
