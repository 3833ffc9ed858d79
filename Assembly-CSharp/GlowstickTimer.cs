/*
 * Keeps two lights at full intensity for the first half of a period begun by StartTimer, then
 * fades them linearly to zero over the second half, then stops updating. PauseLight sets both
 * lights to zero while the timer keeps counting.
 */
using UnityEngine;

public class GlowstickTimer : MonoBehaviour {
	[SerializeField] private bool _enabled;
	private float _startTime;
	private float _delay;
	public Light light1;
	public Light light2;
	private float _light1MaxIntensity;
	private float _light2MaxIntensity;
	[SerializeField] private bool _paused;
	
	private void Awake () {
		// The intensities set in the scene become the maxima that StartTimer restores and the fade
		// scales.
		_light1MaxIntensity = light1.intensity;
		_light2MaxIntensity = light2.intensity;
	}
	
	private void Update () {
		if(!_enabled)
			return;
		
		float deltaTime = Time.time - _startTime;
		if(deltaTime > _delay)
		{
			_paused = false;
			_enabled = false;
		}
		else if(_paused)
		{
			light1.intensity = 0.0f;
			light2.intensity = 0.0f;
		}
		else if(deltaTime > _delay * 0.5f)
		{
			// With a 10 s delay at 7.5 s elapsed, (10 - 7.5) / 5 = 0.5, so each light is at half
			// its maximum.
			light1.intensity = _light1MaxIntensity * ((_delay - deltaTime) / (_delay * 0.5f));
			light2.intensity = _light2MaxIntensity * ((_delay - deltaTime) / (_delay * 0.5f));
		}
		else
		{
			light1.intensity = _light1MaxIntensity;
			light2.intensity = _light2MaxIntensity;
		}
	}
	
	// Timer methods.
	public void StartTimer(float seconds)
	{
		_startTime = Time.time;
		_delay = seconds;
		light1.intensity = _light1MaxIntensity;
		light2.intensity = _light2MaxIntensity;
		_enabled = true;
		_paused = false;
	}
	
	public void PauseLight(bool paused)
	{
		_paused = paused;
	}
}
