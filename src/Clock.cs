using UnityEngine;

public class Clock : MonoBehaviour {

    //Note: As long as Update is called before the Culling Pass, then this will
    //both update the clock once per frame and be correct at time of drawing.

    const float
        hoursToDegrees = 360f / 12f,
        minutesToDegrees = 360f / 60f,
        secondsToDegrees = 360f / 60f;

    public Transform
        hoursHand,
        minutesHand,
        secondsHand;

    void Update () {
        // Local device time, so the hands follow the user's time zone.
        var time = System.DateTime.Now;
        var timeSpan = time.TimeOfDay;
        // Total hours grows through the day, and the negative angle turns the hand clockwise; at
        // 15:30, 15.5 × 30 = 465 degrees, which lands at half past the 3.
        hoursHand.localRotation = Quaternion.Euler(0f, 0f, (float)timeSpan.TotalHours * -hoursToDegrees);
        minutesHand.localRotation = Quaternion.Euler(0f, 0f, (float)timeSpan.TotalMinutes * -minutesToDegrees);
        // Fractional seconds make the second hand sweep smoothly rather than tick.
        secondsHand.localRotation = Quaternion.Euler(0f, 0f, (float)timeSpan.TotalSeconds * -secondsToDegrees);
    }
}
