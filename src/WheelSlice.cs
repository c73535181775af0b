/*
 * Fades a wheel slice and the renderers under its first child in or out: Show and Hide set start
 * and end alpha values and reset a timer, and each Update eases both colors toward the targets
 * until the blend time runs out.
 */
using UnityEngine;

public class WheelSlice : MonoBehaviour {
	int  numberValue;
	const int NOTHING = 0;
	const int BLENDING = 1;

	int gameState = 0;
	float stateTime;
	float maxBlendTime = 0.25f;
	float startAlpha;
	float endAlpha;

	/// <summary>
	/// A value of -1 marks that Show has not yet copied the default colors.
	/// </summary>
	float maxAlpha = -1f;
	float numberMaxAlpha = 1f;
	float numberMinAlpha;

	float numberStartAlpha;
	float numberEndAlpha;

	public Color sliceDefaultColor;
	public Color numberDefaultColor;

	public Color blendColor;
	public Color numberColor;

	void Start() {

	}
	
	void Update() {
		if(gameState == BLENDING) {
			stateTime += Time.deltaTime;
			float alpha = 1f;
			if(stateTime >= maxBlendTime) {
				// After a finished Show this stays on; after a finished Hide it turns off.
				renderer.enabled = endAlpha == maxAlpha;
				gameState = NOTHING;
			} else {
				// Ease-out curve 1-(1-t)^3: at t = 0.5 the blend is 0.875 of the way.
				alpha = 1f - stateTime/maxBlendTime;
				// EaseOut
				alpha = 1f - alpha*alpha*alpha;
				blendColor.a = startAlpha + (endAlpha - startAlpha)*alpha;
				renderer.material.color = blendColor;

				numberColor.a = numberStartAlpha + (numberEndAlpha - numberStartAlpha)*alpha;
				SetNumberColor();
			}
		}
	}

	public int GetNumberValue() {
		return numberValue;
	}

	public void SetNumberValue(int numberValue) {
		this.numberValue = numberValue;
	}

	void SetNumberColor() {
		foreach(Transform child in transform.GetChild(0))
			child.renderer.material.color = numberColor;
	}

	void SetNumberRenderer(bool on) {
		foreach(Transform child in transform.GetChild(0))
			child.renderer.enabled = on;
	}

	public void Show() {
		if(maxAlpha == -1f) {
			blendColor = sliceDefaultColor;
			maxAlpha = sliceDefaultColor.a;

			numberColor = numberDefaultColor;
			numberMinAlpha = numberDefaultColor.a;
		}
		// Show blends over 0.1 seconds, while Hide uses 1.5 seconds.
		maxBlendTime = 0.1f;

		startAlpha = 0f;
		endAlpha = maxAlpha;
		numberStartAlpha = numberMinAlpha;
		numberEndAlpha = numberMaxAlpha;

		stateTime = 0f;
		gameState = BLENDING;
		renderer.enabled = true;
	}

	public void Hide() {
		maxBlendTime = 1.5f;

		// The fade-out starts from at most half of the slice's full alpha.
		startAlpha = Mathf.Clamp(renderer.material.color.a, 0f, maxAlpha*.5f);
		endAlpha = 0f;
		// Only the first number child's alpha is read, and it is kept between the number's minimum
		// alpha and half its maximum.
		numberStartAlpha = Mathf.Clamp(transform.GetChild(0).GetChild(0).renderer.material.color.a, numberMinAlpha, (numberMaxAlpha)*.5f);
		numberEndAlpha = numberMinAlpha;

		stateTime = 0f;
		gameState = BLENDING;
	}

	public void ShowWin() {
		
	}
}
