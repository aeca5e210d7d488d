/*
 * Drives two engine sounds from the car's squared speed each frame. The low loop fades out as
 * speed rises. While the car accelerates, the high sound plays and eases its pitch toward a speed
 * target. When acceleration stops, the high sound's pitch and volume decay together until it is
 * stopped.
 */
using UnityEngine;

public class CarNoiseMaker : MonoBehaviour {

	public Wheeler car;
	public AudioSource HighAccelSound;
	public AudioSource LowAccelSound;
	public float pitchScaler = 100f;
	public float lowVolumeScaler = 100f;

	private float highAccelFade = 0f;
	private float highAccelMaxVolume = 1f;

	// Use this for initialization
	void Start () {
		LowAccelSound.Play();
		LowAccelSound.loop = true;
		// The volume set in the inspector becomes the ceiling that the fade multiplies.
		highAccelMaxVolume = HighAccelSound.volume;
	}

	private float GetPitch()
	{
		return Mathf.Clamp01(car.GetVelocitySquared() / pitchScaler);
	}

	private float GetLowVolume()
	{
		// A squared speed of 25 with a scaler of 100 gives a volume of 0.75, and 100 or more is
		// silent.
		return 1f - Mathf.Clamp01(car.GetVelocitySquared() / lowVolumeScaler);
	}

	private void PlaySoundIfNot(AudioSource aus)
	{
		if(!aus.isPlaying)
			aus.Play();
	}
	private void StopSoundIf(AudioSource aus)
	{
		if(aus.isPlaying)
		{
			aus.Stop();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(car.isAccelerating)
		{
			PlaySoundIfNot(HighAccelSound);
			HighAccelSound.pitch = Mathf.Lerp(HighAccelSound.pitch, GetPitch(), Time.deltaTime * 5);
			highAccelFade = 1f;
		} else
		{
			highAccelFade = Mathf.Lerp(highAccelFade, 0f, Time.deltaTime * 1f);
			HighAccelSound.pitch = highAccelFade;
			if(highAccelFade < Mathf.Epsilon)
				StopSoundIf(HighAccelSound);
		}
		HighAccelSound.volume = highAccelFade * highAccelMaxVolume;
		LowAccelSound.volume = GetLowVolume();
	}
}
