using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counts joker symbols among the win fields, wherever they are.
/// </summary>
public class Scatter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public int CheckWin() {
		List<Winfield> winfieldList = FindObjectOfType<WinfieldManager>().GetWinfieldList();
		int count = 0;
		foreach(Winfield w in winfieldList)	{
			if (w.GetSymbolType().Equals("joker")) {
				count++;	
			}
		}
		return count;
	}
}
