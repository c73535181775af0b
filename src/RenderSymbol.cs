/*
 * Unity component that stores color, specular, glossiness, alpha values and an integer id.
 */
using UnityEngine;
using Reign;

public class RenderSymbol : MonoBehaviour
{
    public Color defaultColor;
    public float defaultSpecular;
    public float defaultGlossiness;
    public float defaultAlpha;
    /// <summary>
    /// Starts at -1 rather than zero.
    /// </summary>
    public int id = -1;
}
