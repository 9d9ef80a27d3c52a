// Stand-in for the Camera Path asset's CameraPathBezierAnimator: a play lasts pathTime seconds of game
// time and then stops. No path points are given here, so it moves nothing.
using UnityEngine;

public class CameraPathBezierAnimator : MonoBehaviour
{
	public float pathTime = 10f;
	public bool isPlaying { get; private set; }
	float percentage;

	public void Play()
	{
		percentage = 0f;
		isPlaying = true;
	}

	public void Stop()
	{
		isPlaying = false;
	}

	/// <summary>Jumps to a point of the path, 0 = start, 1 = end.</summary>
	public void Seek(float value)
	{
		percentage = Mathf.Clamp01(value);
	}

	void Update()
	{
		if (!isPlaying)
			return;
		percentage += Time.deltaTime / pathTime;
		if (percentage >= 1f)
		{
			percentage = 1f;
			isPlaying = false;
		}
	}
}
