/*
 * Draws a fixed greeting label near the top-left of the screen on each GUI pass.
 */
using UnityEngine;

public class Demo2 : MonoBehaviour
{
void OnGUI()
{
GUI.Label(new Rect(5f, 5f, 200f, 22f), "Hello scene 2");
}
}
