// Stand-in for CFX_Demo_Translate, the demo mover script of the Cartoon FX asset pack; src/ only
// looks it up on an effect and disables it.
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
}
