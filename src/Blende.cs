/*
 * Fades the renderer's material alpha from its current value to 0 or to maxAlpha over
 * maxBlendTime, and can tell an operator object when a fade ends. FadeIn or FadeOut sets the start
 * and end alpha and switches to BLENDING, and Update advances the fade each frame until the time
 * is up.
 */
using UnityEngine;

public class Blende : MonoBehaviour 
{
    private const int WAIT = 0;
    private const int BLENDING = 1;

    private int gameState;

	public float maxBlendTime = 0.5f;
	public float maxAlpha = 1.0f;
    public bool showOnStart;

    private float stateTime;
    private float startAlpha;
    private float endAlpha;

	private Color blendColor;

    private GameObject blendOperator;

    void Start() 
    {
		// The initial alpha is 1 or 0 depending on showOnStart, and an overlay that starts hidden
		// also starts with its renderer disabled.
		blendColor = renderer.material.color;

        if ( showOnStart)
        {
            blendColor.a = 1.0f;
        }
        else
        {
			blendColor.a = 0.0f;
        }
		
		renderer.material.color = blendColor;
		renderer.enabled = showOnStart;
	}

    //---------------------------------------------------------------------
    //
    // SetOperator
    //
    //---------------------------------------------------------------------
    public void SetOperator( GameObject blendOperator)
    {
        this.blendOperator = blendOperator;
    }
	
	
    //---------------------------------------------------------------------
    //
    // Update
    //
    //---------------------------------------------------------------------
	void Update () 
    {
		if( gameState == BLENDING)
		{	 
			stateTime += Time.deltaTime;

			// Zeitanteil zwischen 0 und 1
			float blending = 1.0f;

			if( stateTime >= maxBlendTime)
			{
				// After a fade the alpha is the target, and the renderer stays enabled only when it
				// ended fully shown, so a faded-out overlay stops drawing.
				blendColor.a = endAlpha;
				renderer.material.color = blendColor;
				renderer.enabled = endAlpha == maxAlpha;
    			gameState = WAIT;
				
                // The operator, set through SetOperator, receives OnBlendeFertig with whether the
                // overlay ended up visible.
                if( blendOperator)
                {    
                    blendOperator.SendMessage( "OnBlendeFertig", renderer.enabled);
                }
			}
            else
            {
                // Ease-out curve 1 - (1 - t)²: at half time, t = 0.5, the alpha is already 75% of
                // the way to the target.
                blending = (stateTime / maxBlendTime);
                blending = 1.0f - blending;
                blending = 1.0f - blending * blending;
                
                blendColor.a = startAlpha + ( endAlpha - startAlpha) * blending;
                renderer.material.color = blendColor;
			}
		}
	}
	
	//---------------------------------------------------------------------
	//
	// FadeOut
	//
	//---------------------------------------------------------------------
	public void FadeOut()
	{
		// Starting from the current alpha lets a fade reverse midway without a jump.
		startAlpha = renderer.material.color.a;
		endAlpha = 0.0f;
		
		stateTime = 0.0f;
		gameState = BLENDING;
	}
	
	//---------------------------------------------------------------------
	//
	// FadeIn
	//
	//---------------------------------------------------------------------
	public void FadeIn()
	{
		startAlpha = renderer.material.color.a;
		endAlpha = maxAlpha;	
		
		stateTime = 0.0f;
		gameState = BLENDING;
		// The renderer is enabled up front so that a fade in from a hidden state is visible.
		renderer.enabled = true;
	}
}
