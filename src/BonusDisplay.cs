/*
 * Shows a bonus count on a number text and its label, greying both out when the count is zero.
 */
using UnityEngine;

public class BonusDisplay : MonoBehaviour
{
	public Color activeNumberColor= new Color( 1.0f, 1.0f, 1.0f, 0.85f);
	public Color inactiveNumberColor= new Color( 0.1f, 0.1f, 0.1f, 0.85f);
	public Color activeLabelColor= new Color( 1.0f, 1.0f, 1.0f, 0.85f);
	public Color inactiveLabelColor= new Color( 0.5f, 0.5f, 0.5f, 0.85f);

	public TextMesh numberText;
	public TextMesh labelText;

	public void SetNumber( int number)
	{
		numberText.text = string.Empty + number;

		// Zero switches both texts to the inactive colours; any other value, negatives included,
		// uses the active ones.
		if( number == 0)
		{
			numberText.renderer.material.color = inactiveNumberColor;
			labelText.renderer.material.color = inactiveLabelColor;
		}
		else
		{
			numberText.renderer.material.color = activeNumberColor;
			labelText.renderer.material.color = activeLabelColor;
		}
	}
}
