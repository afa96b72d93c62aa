/*
 * Base class for main menu pages, with empty OnShow and OnHide hooks that UI_MainMenu calls when
 * it switches pages.
 */
using UnityEngine;

public class IContent : MonoBehaviour {
    public virtual void OnShow() {

    }

    public virtual void OnHide() {

    }
}
