/*
 * A draggable 3D slider. The knob follows the mouse at its own screen depth and is confined
 * between startTransform and endTransform, along x for Sensitivity or along z for Brightness and
 * Sound. Each drag step turns the knob's position into a 0–1 fraction of the track and passes it
 * to the matching MenuOptions3D handler. ValueToPosition does the reverse, placing the knob from a
 * stored value.
 */
using UnityEngine;

public class Slider3D : MonoBehaviour {
    [SerializeField] public enum SliderType {Brightness, Sound, Sensitivity}
	
	private Vector3 _screenPoint;
	private Vector3 _offset;
	public Transform startTransform;
	public Transform endTransform;
	private float _curValue;
	public SliderType sliderType;
			
	private void Start () {
	}
	
	private void OnMouseDown () {
		_screenPoint = Camera.main.WorldToScreenPoint(transform.position);
		// Storing the knob's depth and its offset from the cursor lets OnMouseDrag move the knob
		// without snapping its centre to the cursor.
		_offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z));
	}
	
	private void OnMouseDrag () 	{
		Vector3 screenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(screenPoint) + _offset;
		
		if(sliderType == SliderType.Sensitivity)
		{
			float x = curPosition.x;
			// The Sensitivity clamp expects endTransform to have a larger x than startTransform.
			if(curPosition.x <= startTransform.position.x)
			{
				x = startTransform.position.x;
			}
			else if(curPosition.x >= endTransform.position.x)
			{
				x = endTransform.position.x;
			}
			transform.position = new Vector3(x, transform.position.y, transform.position.z);
			
			_curValue = (transform.position.x - startTransform.position.x) / (endTransform.position.x - startTransform.position.x);
			_curValue = Mathf.Clamp01(_curValue);
		}
		else
		{
			float z = curPosition.z;
			// The other tracks run the opposite way: startTransform has the larger z and
			// endTransform the smaller.
			if(curPosition.z >= startTransform.position.z)
			{
				z = startTransform.position.z;
			}
			else if(curPosition.z <= endTransform.position.z)
			{
				z = endTransform.position.z;
			}
			transform.position = new Vector3(transform.position.x, transform.position.y, z);
	
			// With the start at z = 2, the end at z = -2 and the knob at z = 1, (1 - 2) / (-4) =
			// 0.25.
			_curValue = (transform.position.z - startTransform.position.z) / (endTransform.position.z - startTransform.position.z);
			_curValue = Mathf.Clamp01(_curValue);
		}
		
		switch(sliderType)
		{
		case SliderType.Brightness:
			MenuOptions3D.Instance.BrightnessChange(_curValue);
			break;
		case SliderType.Sound:
			MenuOptions3D.Instance.SoundChange(_curValue);
			break;
		case SliderType.Sensitivity:
			MenuOptions3D.Instance.SensitivityChange(_curValue);
			break;
		default:
			break;
		}
	}
	
	public void ValueToPosition(float value)
	{
		if(sliderType == SliderType.Sensitivity)
		{
			float deltaX = (endTransform.position.x - startTransform.position.x) * value;
			// The x offset is taken as an absolute value, so the knob is placed at or beyond the
			// start's x whichever sign the track length has.
			transform.position = new Vector3(startTransform.position.x + Mathf.Abs(deltaX), transform.position.y, transform.position.z);
		}
		else
		{
			float deltaZ = (endTransform.position.z - startTransform.position.z) * value;
			transform.position = new Vector3(transform.position.x, transform.position.y, startTransform.position.z + deltaZ);
		}
	}
}
