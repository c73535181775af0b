using UnityEngine;
/// <summary>
/// Shows the renderer's world bounds size in the inspector, updated every frame.
/// </summary>
public class ShowSize : MonoBehaviour 
{
    public Vector3 size;
	// Use this for initialization
	void Start () 
    {}
	
	// Update is called once per frame
	void Update () 
    {
        size = renderer.bounds.size;
	}
}
