// Stand-in for the FingerGestures kit: the gesture phases, the pinch, twist, drag and swipe
// gestures, and a swipe recognizer that raises OnGesture for a swipe fed to it.
using UnityEngine;

public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended,
}

public class FingerGestures
{
    public enum SwipeDirection
    {
        Right,
        Left,
        Up,
        Down,
    }
}

public class PinchGesture
{
    public ContinuousGesturePhase Phase;
    public float Delta;
}

public class TwistGesture
{
    public ContinuousGesturePhase Phase;
    public float DeltaRotation;
}

public class DragGesture
{
    public ContinuousGesturePhase Phase;
    public Vector2 Position;
    public Vector2 DeltaMove;
}

public class SwipeGesture
{
    public FingerGestures.SwipeDirection Direction;
}

public class SwipeRecognizer : MonoBehaviour
{
    public delegate void GestureEventHandler(SwipeGesture gesture);

    public event GestureEventHandler OnGesture;

    /// <summary>
    /// A finger's move, in pixels; while enabled and active, its main axis and sign give the
    /// swipe's direction.
    /// </summary>
    public void Feed(Vector2 move)
    {
        if (!enabled || !gameObject.activeInHierarchy || OnGesture == null)
        {
            return;
        }
        SwipeGesture gesture = new SwipeGesture();
        if (System.Math.Abs(move.x) >= System.Math.Abs(move.y))
        {
            gesture.Direction = move.x < 0 ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right;
        }
        else
        {
            gesture.Direction = move.y < 0 ? FingerGestures.SwipeDirection.Down : FingerGestures.SwipeDirection.Up;
        }
        OnGesture(gesture);
    }
}
