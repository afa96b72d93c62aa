/*
 * Holds inspector references for one cloth list entry: its title text, cloth id, category,
 * variation and two transforms.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ClothViewItem : MonoBehaviour {
	public Text txt_title;
	public int clothId;
	public string cat;
	public CharacterClothVariation variat;
	public Transform splitter;
	public Transform bg;

}
