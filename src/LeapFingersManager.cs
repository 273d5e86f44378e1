/*
 * Polls the Leap controller once per FixedUpdate and turns the current frame into hand and finger
 * values that other code reads through the read-only properties. With two hands, the one with the
 * greater palm x controls, and the other is the helper, whose palm position is passed on
 * unchanged. Each controlling finger is projected onto the first located screen in normalized
 * coordinates and then mapped to world space through mainCamera. That gives a center, a min/max
 * box, an average spread, and the mean finger pitch and yaw in degrees. mainCamera must be set
 * before a frame with fingers is processed.
 */
using UnityEngine;
using Leap;

public class LeapFingersManager : Listener
{
	public Camera mainCamera;

	/// <summary>
	/// Registered with this listener in the constructor; the Listener callbacks are empty, so all
	/// data comes from polling Frame() in FixedUpdate.
	/// </summary>
	Controller controller;

	int _numberOfTotalVisibleFingers;
	int _numberOfControllingHandFingers;

	Vector2 _controllingHandFingersCenterScreenPos;
	Vector2 _controllingHandFingersMinWorldPos;
	Vector2 _controllingHandFingersMaxWorldPos;
	Vector2 _controllingHandFingersCenterWorldPos;
	float _controllingHandFingersWorldSize = 0;
	/// <summary>
	/// Normalized screen points for the current frame, indexed like controllingHand.Fingers; the
	/// second loop in FixedUpdate reads them back to measure the spread.
	/// </summary>
	Vector2[] _controllingFingersScreenPositions;
	float _controllingHandFingersDirectionPitch = 0;
	float _controllingHandFingersDirectionYaw = 0;

	bool _isHelperHandVisible = false;
	Leap.Vector _helperHandPalmPosition;

	public LeapFingersManager()
	{
		controller = new Controller();
		controller.AddListener(this);

		_controllingFingersScreenPositions = new Vector2[11]; // max 5 fingers for both hand
	}

	public Leap.Screen leapScreen
	{
		get {
			return controller.LocatedScreens[0];
		}
	}

	public bool deviceIsConnected
	{
		get {
			return controller.IsConnected;
		}
	}

	public int numberOfTotalVisibleFingers
	{
		get {
			return _numberOfTotalVisibleFingers;
		}
	}

	public int numberOfControllingHandFingers
	{
		get {
			return _numberOfControllingHandFingers;
		}
	}

	public Vector2 controllingHandFingersCenterScreenPos
	{
		get {
			return _controllingHandFingersCenterScreenPos;
		}
	}

	public Vector2 controllingHandFingersMinWorldPos
	{
		get {
			return _controllingHandFingersMinWorldPos;
		}
	}
	
	public Vector2 controllingHandFingersMaxWorldPos
	{
		get {
			return _controllingHandFingersMaxWorldPos;
		}
	}

	public Vector2 controllingHandFingersCenterWorldPos
	{
		get {
			return _controllingHandFingersCenterWorldPos;
		}
	}

	public float controllingHandFingersWorldSize
	{
		get {
			return _controllingHandFingersWorldSize;
		}
	}

	public float controllingHandFingersDirectionPitch
	{
		get {
			return _controllingHandFingersDirectionPitch;
		}
	}
	
	public float controllingHandFingersDirectionYaw
	{
		get {
			return _controllingHandFingersDirectionYaw;
		}
	}

	public Leap.Vector helperHandPalmPosition
	{
		get {
			return _helperHandPalmPosition;
		}
	}

	public bool isHelperHandVisible
	{
		get {
			return _isHelperHandVisible;
		}
	}
	
	/// <summary>
	/// Clears only the counts and the helper flag; position, size and direction values keep their
	/// last values.
	/// </summary>
	public void Reset()
	{
		_numberOfTotalVisibleFingers = 0;
		_numberOfControllingHandFingers = 0;
		_isHelperHandVisible = false;
	}
	
	public void Stop()
	{
		controller.RemoveListener(this);
		controller.Dispose();
	}

	#region Listener implementation
	public override void OnInit (Controller controller)
	{}
	
	public override void OnConnect (Controller controller)
	{}
	
	public override void OnDisconnect (Controller controller)
	{}
	
	public override void OnExit (Controller controller)
	{}
	#endregion

	/// <summary>
	/// When no hand or no finger is seen, the block that computes screen and world values is
	/// skipped, so those properties keep the previous frame's values while the counts drop to zero.
	/// </summary>
	public void FixedUpdate(float deltaTime)
	{
		if (!controller.IsConnected) {
			Reset();
			return;
		}

		Frame frame = controller.Frame ();

		_numberOfTotalVisibleFingers = frame.Fingers.Count;

		Hand controllingHand = null;
		Hand helperHand = null;

		// Zero hands, or more than two, fall into the last branch and leave both hands null.
		if (frame.Hands.Count == 1) {
			controllingHand = frame.Hands[0];
			_numberOfControllingHandFingers = controllingHand.Fingers.Count;

		} else if (frame.Hands.Count == 2) {
			// The hand further along +x controls; for example, palms at x=-40 and x=30 make the
			// second hand controlling and the first the helper.
			if (frame.Hands[0].PalmPosition.x < frame.Hands[1].PalmPosition.x) { // handle mirror effect
				controllingHand = frame.Hands[1];
				helperHand = frame.Hands[0];
			}
			else {
				controllingHand = frame.Hands[0];
				helperHand = frame.Hands[1];
			}
			 
			_numberOfControllingHandFingers = controllingHand.Fingers.Count;
			
		} else {
			_numberOfControllingHandFingers = 0;
		}

		if (helperHand != null) {
			_isHelperHandVisible = true;
			_helperHandPalmPosition = helperHand.PalmPosition;
		} else {
			_isHelperHandVisible = false;
		}

		if (controllingHand != null && controllingHand.Fingers.Count > 0) {
			// These start outside any normalized coordinate, so the first finger always replaces
			// them.
			float minX = 99999;
			float maxX = -99999;
			float minY = 99999;
			float maxY = -99999;

			_controllingHandFingersCenterScreenPos = new Vector2(0, 0);

			Leap.Vector directionSum = Leap.Vector.Zero;

			for (int i = 0; i < controllingHand.Fingers.Count; ++i)
			{
				Leap.Finger finger = controllingHand.Fingers[i];
				// Normalized output is relative to the screen, which is why the results go through
				// ViewportToWorldPoint later.
				Leap.Vector v = leapScreen.Intersect(finger, true, 1.0f);	

				Vector2 point;

				// A NaN x becomes (0,0), so such a finger still counts toward the center, the min
				// corner and the size.
				if (float.IsNaN(v.x)) { // in case of NaN => put at origin ...
					point = new Vector2(0, 0);
				}
				else {
					point = new Vector2(v.x, v.y);
				}

				_controllingFingersScreenPositions[i] = point;
				
				_controllingHandFingersCenterScreenPos += point;

				if (point.x < minX) minX = point.x;
				if (point.x > maxX) maxX = point.x;
				if (point.y < minY) minY = point.y;
				if (point.y > maxY) maxY = point.y;

				directionSum += finger.Direction;
			}

			directionSum /= frame.Fingers.Count;

			// Pitch and Yaw are in radians; for example, 0.5 rad becomes about 28.6 degrees.
			_controllingHandFingersDirectionPitch = directionSum.Pitch * 180 / Mathf.PI;
			_controllingHandFingersDirectionYaw = directionSum.Yaw * 180 / Mathf.PI;

			_controllingHandFingersCenterScreenPos /= controllingHand.Fingers.Count;
			_controllingHandFingersCenterWorldPos = (Vector2)mainCamera.ViewportToWorldPoint(
				new Vector3(_controllingHandFingersCenterScreenPos.x, _controllingHandFingersCenterScreenPos.y, mainCamera.transform.position.z));
			_controllingHandFingersMinWorldPos = (Vector2)mainCamera.ViewportToWorldPoint(
				new Vector3(minX, minY, mainCamera.transform.position.z));
			_controllingHandFingersMaxWorldPos = (Vector2)mainCamera.ViewportToWorldPoint(
				new Vector3(maxX, maxY, mainCamera.transform.position.z));

			// Average world distance of each finger from the world center; for example, fingers at
			// (0,0) and (2,0) around (1,0) give (1+1)/2 = 1.
			_controllingHandFingersWorldSize = 0;
			for (int i = 0; i < controllingHand.Fingers.Count; ++i)
			{
				Vector2 point = (Vector2)mainCamera.ViewportToWorldPoint(
					new Vector3(_controllingFingersScreenPositions[i].x, _controllingFingersScreenPositions[i].y, mainCamera.transform.position.z));

				_controllingHandFingersWorldSize += (_controllingHandFingersCenterWorldPos - point).magnitude;
			}
			_controllingHandFingersWorldSize /= controllingHand.Fingers.Count;
		}
	}
}
