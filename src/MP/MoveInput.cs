/*
 * Holds one player's drive axes, toggles and a fire timer. DownTimer.Update reads the left mouse
 * button each frame into a press state with start and end times. ExpendImmediate consumes a fresh
 * press and Expend a release with a charge scale; each records lastFireTime, which
 * MPBaseWeapon.CanFire uses for its fire rate, and then returns the timer to Up.
 */
using UnityEngine;

namespace MP
{
public class MoveInput
{
	public float steering, accel, footbrake, handbrake, jump;
	public bool leftShift;
	public DownTimer fire;
    public MoveInput ( KeyCode fireKey)
    {         
		fire = new DownTimer (fireKey);

    }

    public bool toggleTreeStealth;

	public bool toggleWeapon;

	public int DbugTicks;
	public void Reset(){
		// Leaves leftShift, DbugTicks and the fire timer untouched.
		steering = accel = footbrake = handbrake = jump =0;
		toggleTreeStealth = toggleWeapon = false;
	}

	public void Dbug(){
		Debug.Log (string.Format ("hbrake: {0}, accel: {1}, ", handbrake, accel));
	}
}

public class DownTimer{
	public delegate bool DGetState();
	private float startTime, endTime;
	public float maxTime = 3.5f;
	public KeyCode fkeyNOTINUSE;

	public DGetState GetIsDown, GetIs, GetIsUp;
    public DownTimer (KeyCode key)
    {
            fkeyNOTINUSE = key;
    }
	public bool down { get { return buttonState == ButtonState.Pushed; } }
	public ButtonState buttonState{get; private set;}
	public bool ready { get { return buttonState == ButtonState.Released; } }
	public bool isThereInput { get { return !(buttonState == ButtonState.Up); } }
	public float lastFireTime { get; private set; }

	public void Update(){
        // Reads mouse button 0 and ignores the stored key. It must run every frame, because these
        // Input states only hold for the frame they occur in.
        if (Input.GetMouseButtonDown (0)) {
            startTime = endTime = Time.time;
            buttonState = ButtonState.Pushed;
        } else if (Input.GetMouseButton (0)) {
            endTime = Time.time;
            buttonState = ButtonState.Held;
        } else if (Input.GetMouseButtonUp (0)) {
            endTime = Time.time;
            buttonState = ButtonState.Released;
        } else {
            buttonState = ButtonState.Up;
        }
    }

	public float downTime{ get { 
			// Zero while the button is Up, even if older times are still stored.
			return (endTime - startTime) * (isThereInput ? 1f : 0);
		}
	}
	public float scale {
		get {
			// Example: a press held for 1.75 s with maxTime 3.5 gives 0.5; 3.5 s or longer gives
			// 1.
			return Mathf.Clamp01( (endTime - startTime) / maxTime);
		}
	}
	public bool ExpendImmediate(){
		// True only in the Pushed frame. The Reset means a second call in that frame returns
		// false.
		if (down) {
			lastFireTime = Time.time;
			Reset ();
			return true;
		}
		return false;
	}
	public bool Expend (out float _scale)
	{
		if (ready) {
			lastFireTime = Time.time;
			_scale = scale;
			Reset ();
			return true;
		}
		_scale = 0;
		return false;

	}
    public void Reset()
    {
        // Sets both times to now, so downTime and scale read 0 until the next press.
        endTime = startTime = Time.time;
        buttonState = ButtonState.Up;
    }
}
}
