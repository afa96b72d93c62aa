/*
 * Menu page with no show or hide behaviour of its own; both IContent hooks are overridden with
 * empty bodies.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Content_Home : IContent {
    public override void OnShow() {
        
    }

    public override void OnHide() {
        
    }
}
