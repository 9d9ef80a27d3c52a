/*
 * Animates a ring of 12 sprites by fading their alpha along RotationLerp, which holds six entries
 * at 0.4 and then rises to 0.85. The pattern shifts one slot every 1/12 s.
 */
using UnityEngine;

public class LoadingIndicator : MonoBehaviour
{
	public PackedSprite[] LoadingIndicatorSprites;
	private float CurrentLoadingTime;
	
	// Use this for initialization
	void Start ()
	{
		CurrentLoadingTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		float[] RotationLerp = new float[12] {0.4f, 0.4f, 0.4f, 0.4f, 0.4f,
			0.4f, 0.475f, 0.55f, 0.625f, 0.7f,
				0.775f, 0.85f,};
		
		CurrentLoadingTime += Time.deltaTime;
		
		int RotationIndex = (int)(CurrentLoadingTime*12.0f) % 12;
		// The fractional step blends each sprite between adjacent table values. For example, at t
		// = 0.5 s, RotationIndex is 6 and LerpVal is 0, so sprite 11 gets RotationLerp[6] = 0.475.
		float LerpVal = CurrentLoadingTime*12.0f % 1.0f;
		
		for(int i = 0; i < 12; i++)
		{
			int tmpIdxA = (i + RotationIndex) % 12;

			int tmpIdxB = (i + RotationIndex) % 12;
			tmpIdxB--;
			if(tmpIdxB < 0) 
				tmpIdxB = 11;
			
			float ValA = RotationLerp[11-tmpIdxA];
			float ValB = RotationLerp[11-tmpIdxB];
			float CurrentLerp = ValB*(1-LerpVal) + ValA*LerpVal;
			
			LoadingIndicatorSprites[11-i].SetColor(new Color(1.0f, 1.0f, 1.0f, CurrentLerp));
		}
	}
}
