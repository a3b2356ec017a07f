/*
 * A charge whose Current eases toward a Target. Add and AddQuick raise the target, UpdatePower
 * moves Current one frame's step toward it, and Drain lowers the target toward zero.
 */
using UnityEngine;

[System.Serializable]
public class Power
{
    private float current;
    private float target;

    public float Current
    {
        get { return current; }
        set { current = value; }
    }
    public float Target
    {
        get { return target; }
        set { target = value; }
    }

    public void Add(float amount)
    {
        target += amount;
    }

    public float UpdatePower(float speedMultiplier)
    {
        // charge up
        if (current < target)
        {
            float diff = target - current;
            // Moves at 16 plus the gap per second, clamped so it never overshoots; a gap of 4 at
            // 60 fps moves 20/60 ≈ 0.33.
            float change = Mathf.Clamp(Time.deltaTime * (16f + diff), 0, diff);
            current += change;
            // The returned change is a positive size in both directions, and it is 0 once current
            // equals target.
            return change;
        }
        else //discharge
        {
            float diff = current - target;
            float change = Mathf.Clamp(Time.deltaTime * (16f + diff), 0, diff);
            current -= change;
            return change;
        }
    }

    public float Drain()
    {
        if (target > 0)
        {
            float diff = target;
            // Drains at 5 plus the remaining target per second, clamped so the target never drops
            // below zero.
            float change = Mathf.Clamp(Time.deltaTime * (5f + diff), 0, diff);
            target -= change;
            return change;
        }
        return 0;
    }

    public void Reset()
    {
        current = 0;
        target = 0;
    }

    public bool isReady
    {
        get
        {
            float delta = current - target;
            // Requires exact equality, so any difference at all counts as not ready.
            if (Mathf.Abs(delta) > 0)
            {
                return false;
            }
            return true;
        }
    }

    public bool isEmpty
    {
        get
        {
            if (target <= 0 && current <= 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Raising both values together skips the easing and leaves the gap, and so isReady, as it was.
    /// </summary>
    public void AddQuick(float amount)
    {
        target += amount;
        current += amount;
    }
}
