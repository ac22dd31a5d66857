// Stand-in for FingerGestures (the touch gesture library): the drag gesture the game receives.
// The host builds a DragGesture and sends it as the message "FingerGestures_OnFingerMove".
using UnityEngine;

public enum GestureRecognitionState
{
	InProgress,
	Ended,
}

public class Gesture
{
	public Vector2 Position { get; set; }
	public GestureRecognitionState State { get; set; }
	public float ElapsedTime { get; set; }
}

public class ContinuousGesture : Gesture
{
}

public class DragGesture : ContinuousGesture
{
	public Vector2 DeltaMove { get; set; }
}

// No base class: src has its own global FingerEvent type.
public class FingerDownEvent
{
}
