/*
 * Polls up to two XInput gamepads on a background timer and answers button queries for the
 * keyboard, the first pad or the second pad. A static timer is created when the class is first
 * touched. About every 16.67 ms it copies each pad's current snapshot into previousState and reads
 * a fresh one. The query methods only read these arrays or Unity's Input keyboard state. isKeyDown
 * and isKeyUp report held state, while isKeyPressed and isKeyReleased report a change between the
 * last two snapshots.
 */
using UnityEngine;
using XInputDotNetPure; // Required in C#

public class InputHandler {

	/// <summary>
	/// Logical actions; each maps to one keyboard key and one pad control. LeftTrigger and
	/// RightTrigger read the shoulder buttons, not the analog triggers.
	/// </summary>
	public enum Buttons{
		Accept,
		Decline,
		Left,
		Right,
		Up,
		Down,
		LeftTrigger,
		RightTrigger
	}

	/// <summary>
	/// Index 0 holds the pad at playerIndex and index 1 the pad at PlayerIndex.Two; every tick
	/// overwrites both.
	/// </summary>
	static GamePadState[] currentState = new GamePadState[2];
	/// <summary>
	/// The snapshot from the tick before, read only by the edge checks in isKeyPressed and
	/// isKeyReleased.
	/// </summary>
	static GamePadState[] previousState = new GamePadState[2];
	/// <summary>
	/// Static initialisation calls timerSetup, so polling starts on the first use of InputHandler
	/// and keeps running from then on.
	/// </summary>
	static System.Timers.Timer updater = timerSetup();
	
	public InputHandler () {
	}

	/// <summary>
	/// Timer callback: it shifts current into previous before reading, so the two arrays hold
	/// consecutive snapshots of the same pad.
	/// </summary>
	static void OnTick(System.Object source, System.Timers.ElapsedEventArgs e){
		previousState[0] = currentState [0];
		previousState [1] = currentState [1];
		currentState[0] = GamePad.GetState (playerIndex);
		currentState[1] = GamePad.GetState (PlayerIndex.Two);
	}

	/// <summary>
	/// Same shift-and-read as the timer callback, without the event arguments.
	/// </summary>
	static void OnTick(){
		previousState[0] = currentState [0];
		previousState [1] = currentState [1];
		currentState[0] = GamePad.GetState (playerIndex);
		currentState[1] = GamePad.GetState (PlayerIndex.Two);
	}

	/// <summary>
	/// Sets playerIndex before the timer can fire, then starts a repeating timer at 16.67 ms,
	/// roughly 60 reads per second.
	/// </summary>
	static System.Timers.Timer timerSetup(){
		playerIndex = PlayerIndex.One;
		System.Timers.Timer t = new System.Timers.Timer(16.67);
		t.Elapsed += new System.Timers.ElapsedEventHandler(InputHandler.OnTick);
		t.Enabled = true;

		return t;
	}

	/// <summary>
	/// Has no initialiser, so the value set by timerSetup during static initialisation is kept;
	/// static initialisers run in textual order, so one here would run after updater and overwrite
	/// it.
	/// </summary>
	static PlayerIndex playerIndex;

	/// <summary>
	/// Mode picks the source: 0 reads the keyboard through Input.GetKey, 1 reads currentState[0]
	/// and 2 reads currentState[1]. Any other mode returns false. Example: isKeyDown(Buttons.Left,
	/// 2) is true only if the second pad's D-pad left was held at the last tick.
	/// </summary>
	public static bool isKeyDown(Buttons b, int mode){ // 0 = keyboard, 1 = single controller, 2 = multiplayer
		switch (b) {
			case Buttons.Accept:
				// Accept: keyboard Z, pad A button.
				if ((Input.GetKey (KeyCode.Z) && mode == 0) || (currentState [0].Buttons.A == ButtonState.Pressed && mode == 1) || (currentState[1].Buttons.A == ButtonState.Pressed && mode == 2))
					return true;
				break;
			case Buttons.Decline:
				// Decline: keyboard X, pad X button.
				if ((Input.GetKey (KeyCode.X) && mode == 0) || (currentState [0].Buttons.X == ButtonState.Pressed && mode == 1) || (currentState[1].Buttons.X == ButtonState.Pressed && mode == 2))
					return true;
					break;
			case Buttons.Left:
				if ((Input.GetKey (KeyCode.LeftArrow) && mode == 0) || (currentState [0].DPad.Left == ButtonState.Pressed && mode == 1) || (currentState[1].DPad.Left == ButtonState.Pressed && mode == 2))
					return true;
					break;
			case Buttons.Right:
				if ((Input.GetKey (KeyCode.RightArrow) && mode == 0) || (currentState [0].DPad.Right == ButtonState.Pressed && mode == 1) || (currentState[1].DPad.Right == ButtonState.Pressed && mode == 2))
					return true;
					break;
			case Buttons.Up:
				if ((Input.GetKey (KeyCode.UpArrow) && mode == 0) || (currentState [0].DPad.Up == ButtonState.Pressed && mode == 1) || (currentState[1].DPad.Up == ButtonState.Pressed && mode == 2))
					return true;
					break;
			case Buttons.Down:
				if ((Input.GetKey (KeyCode.DownArrow) && mode == 0) || (currentState [0].DPad.Down == ButtonState.Pressed && mode == 1) || (currentState[1].DPad.Down == ButtonState.Pressed && mode == 2))
					return true;
					break;
			case Buttons.LeftTrigger:
				// Here the keyboard A key is the left shoulder, not the pad's A button, which is
				// Accept.
				if ((Input.GetKey (KeyCode.A) && mode == 0) || (currentState [0].Buttons.LeftShoulder == ButtonState.Pressed && mode == 1) || (currentState[1].Buttons.LeftShoulder == ButtonState.Pressed && mode == 2))
					return true;
					break;
			case Buttons.RightTrigger:
				if ((Input.GetKey (KeyCode.S) && mode == 0) || (currentState [0].Buttons.RightShoulder == ButtonState.Pressed && mode == 1) || (currentState[1].Buttons.RightShoulder == ButtonState.Pressed && mode == 2))
					return true;
					break;
				}
		// Reached when the matched case fails its test or b is not one of the listed buttons.
		return false;
	}
	/// <summary>
	/// The opposite of isKeyDown for the same source: true while the key or button is not held. Any
	/// mode other than 0, 1 or 2 also returns false here, so this is not the same as !isKeyDown.
	/// </summary>
	public static bool isKeyUp(Buttons b, int mode){
		switch (b) {
		case Buttons.Accept:
			if ((!Input.GetKey (KeyCode.Z) && mode == 0) || (currentState [0].Buttons.A == ButtonState.Released && mode == 1) || (currentState[1].Buttons.A == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.Decline:
			if ((!Input.GetKey (KeyCode.X) && mode == 0) || (currentState [0].Buttons.X == ButtonState.Released && mode == 1) || (currentState[1].Buttons.X == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.Left:
			if ((!Input.GetKey (KeyCode.LeftArrow) && mode == 0) || (currentState [0].DPad.Left == ButtonState.Released && mode == 1) || (currentState[1].DPad.Left == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.Right:
			if ((!Input.GetKey (KeyCode.RightArrow) && mode == 0) || (currentState [0].DPad.Right == ButtonState.Released && mode == 1) || (currentState[1].DPad.Right == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.Up:
			if ((!Input.GetKey (KeyCode.UpArrow) && mode == 0) || (currentState [0].DPad.Up == ButtonState.Released && mode == 1) || (currentState[1].DPad.Up == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.Down:
			if ((!Input.GetKey (KeyCode.DownArrow) && mode == 0) || (currentState [0].DPad.Down == ButtonState.Released && mode == 1) || (currentState[1].DPad.Down == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.LeftTrigger:
			if ((!Input.GetKey (KeyCode.A) && mode == 0) || (currentState [0].Buttons.LeftShoulder == ButtonState.Released && mode == 1) || (currentState[1].Buttons.LeftShoulder == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.RightTrigger:
			if ((!Input.GetKey (KeyCode.S) && mode == 0) || (currentState [0].Buttons.RightShoulder == ButtonState.Released && mode == 1) || (currentState[1].Buttons.RightShoulder == ButtonState.Released && mode == 2))
				return true;
			break;
		}
		return false;
	}
	/// <summary>
	/// True on the change into pressed. The keyboard path uses Input.GetKeyDown, which is true only
	/// in the frame the key went down. The pad paths need Pressed now and Released in
	/// previousState. Pad snapshots change only on timer ticks, so every call between two ticks
	/// gets the same answer. After the next tick, if the button is still held, the answer is false.
	/// </summary>
	public static bool isKeyPressed(Buttons b, int mode){ // 0 = keyboard, 1 = single controller, 2 = multiplayer
		switch (b) {
		case Buttons.Accept:
			// Example: previousState[0].Buttons.A Released and currentState[0].Buttons.A Pressed
			// with mode 1 gives true; on the next tick, with A still held, both are Pressed and
			// the result is false.
			if ((Input.GetKeyDown (KeyCode.Z) && mode == 0) || (currentState [0].Buttons.A == ButtonState.Pressed && previousState[0].Buttons.A == ButtonState.Released && mode == 1) || (currentState[1].Buttons.A == ButtonState.Pressed && previousState[1].Buttons.A == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.Decline:
			if ((Input.GetKeyDown (KeyCode.X) && mode == 0) || (currentState [0].Buttons.X == ButtonState.Pressed && previousState[0].Buttons.X == ButtonState.Released && mode == 1)|| (currentState[1].Buttons.X == ButtonState.Pressed && previousState[1].Buttons.X == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.Left:
			if ((Input.GetKeyDown(KeyCode.LeftArrow) && mode == 0) || (currentState [0].DPad.Left == ButtonState.Pressed && previousState[0].DPad.Left == ButtonState.Released && mode == 1) || (currentState[1].DPad.Left == ButtonState.Pressed && previousState[1].DPad.Left == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.Right:
			if ((Input.GetKeyDown(KeyCode.RightArrow) && mode == 0) || (currentState [0].DPad.Right == ButtonState.Pressed && previousState[0].DPad.Right == ButtonState.Released && mode == 1) || (currentState[1].DPad.Right == ButtonState.Pressed && previousState[1].DPad.Right == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.Up:
			if ((Input.GetKeyDown(KeyCode.UpArrow) && mode == 0) || (currentState [0].DPad.Up == ButtonState.Pressed && previousState[0].DPad.Up == ButtonState.Released && mode == 1) || (currentState[1].DPad.Up == ButtonState.Pressed && previousState[1].DPad.Up == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.Down:
			if ((Input.GetKeyDown(KeyCode.DownArrow) && mode == 0) || (currentState [0].DPad.Down == ButtonState.Pressed && previousState[0].DPad.Down == ButtonState.Released && mode == 1) || (currentState[1].DPad.Down == ButtonState.Pressed && previousState[1].DPad.Down == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.LeftTrigger:
			if ((Input.GetKeyDown(KeyCode.A) && mode == 0) || (currentState [0].Buttons.LeftShoulder == ButtonState.Pressed && previousState[0].Buttons.LeftShoulder == ButtonState.Released && mode == 1) || (currentState[1].Buttons.LeftShoulder == ButtonState.Pressed && previousState[1].Buttons.LeftShoulder == ButtonState.Released && mode == 2))
				return true;
			break;
		case Buttons.RightTrigger:
			if ((Input.GetKeyDown(KeyCode.S) && mode == 0) || (currentState [0].Buttons.RightShoulder == ButtonState.Pressed && previousState[0].Buttons.RightShoulder == ButtonState.Released && mode == 1) || (currentState[1].Buttons.RightShoulder == ButtonState.Pressed && previousState[1].Buttons.RightShoulder == ButtonState.Released && mode == 2))
				return true;
			break;
		}
		return false;
	}
	/// <summary>
	/// Mirror of isKeyPressed: the keyboard uses Input.GetKeyUp for the release frame, and the pads
	/// need Released now and Pressed at the tick before.
	/// </summary>
	public static bool isKeyReleased(Buttons b, int mode){ // 0 = keyboard, 1 = single controller, 2 = multiplayer
		switch (b) {
		case Buttons.Accept:
			if ((Input.GetKeyUp (KeyCode.Z) && mode == 0) || (currentState [0].Buttons.A == ButtonState.Released && previousState[0].Buttons.A == ButtonState.Pressed && mode == 1) || (currentState[1].Buttons.A == ButtonState.Released && previousState[1].Buttons.A == ButtonState.Pressed && mode == 2))
				return true;
			break;
		case Buttons.Decline:
			if ((Input.GetKeyUp(KeyCode.X) && mode == 0) || (currentState [0].Buttons.X == ButtonState.Released && previousState[0].Buttons.X == ButtonState.Pressed && mode == 1) || (currentState[1].Buttons.X == ButtonState.Released && previousState[1].Buttons.X == ButtonState.Pressed && mode == 2))
				return true;
			break;
		case Buttons.Left:
			if ((Input.GetKeyUp(KeyCode.LeftArrow) && mode == 0) || (currentState [0].DPad.Left == ButtonState.Released && previousState[0].DPad.Left == ButtonState.Pressed && mode == 1) || (currentState[1].DPad.Left == ButtonState.Released && previousState[1].DPad.Left == ButtonState.Pressed && mode == 2))
				return true;
			break;
		case Buttons.Right:
			if ((Input.GetKeyUp(KeyCode.RightArrow) && mode == 0) || (currentState [0].DPad.Right == ButtonState.Released && previousState[0].DPad.Right == ButtonState.Pressed && mode == 1) || (currentState[1].DPad.Right == ButtonState.Released && previousState[1].DPad.Right == ButtonState.Pressed && mode == 2))
				return true;
			break;
		case Buttons.Up:
			if ((Input.GetKeyUp(KeyCode.UpArrow) && mode == 0) || (currentState [0].DPad.Up == ButtonState.Released && previousState[0].DPad.Up == ButtonState.Pressed && mode == 1) || (currentState[1].DPad.Up == ButtonState.Released && previousState[1].DPad.Up == ButtonState.Pressed && mode == 2))
				return true;
			break;
		case Buttons.Down:
			if ((Input.GetKeyUp(KeyCode.DownArrow) && mode == 0) || (currentState [0].DPad.Down == ButtonState.Released && previousState[0].DPad.Down == ButtonState.Pressed && mode == 1) || (currentState[1].DPad.Down == ButtonState.Released && previousState[1].DPad.Down == ButtonState.Pressed && mode == 2))
				return true;
			break;
		case Buttons.LeftTrigger:
			if ((Input.GetKeyUp(KeyCode.A) && mode == 0) || (currentState [0].Buttons.LeftShoulder == ButtonState.Released && previousState[0].Buttons.LeftShoulder == ButtonState.Pressed && mode == 1) || (currentState[1].Buttons.LeftShoulder == ButtonState.Released && previousState[1].Buttons.LeftShoulder == ButtonState.Pressed && mode == 2))
				return true;
			break;
		case Buttons.RightTrigger:
			if ((Input.GetKeyUp(KeyCode.S) && mode == 0) || (currentState [0].Buttons.RightShoulder == ButtonState.Released && previousState[0].Buttons.RightShoulder == ButtonState.Pressed && mode == 1) || (currentState[1].Buttons.RightShoulder == ButtonState.Released && previousState[1].Buttons.RightShoulder == ButtonState.Pressed && mode == 2))
				return true;
			break;
		}
		// As in the other queries, a failed case or an unlisted button gives false.
		return false;
	}

}
