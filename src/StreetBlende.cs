using UnityEngine;

/// <summary>
/// The blende over the street at a reel side: Close fades it in, Open fades it out.
/// </summary>
public class StreetBlende : Blende
{
	public void Open()
	{
		FadeOut();
	}

	public void Close()
	{
		FadeIn();
	}
}
