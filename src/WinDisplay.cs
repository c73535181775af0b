using UnityEngine;

/// <summary>
/// Shows the amount of the most recent win.
/// </summary>
public class WinDisplay : MonoBehaviour
{
	public TextMesh winScoreText;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void SetWin(int win)
	{
		winScoreText.text = "last win: " + win;
	}
}
