/*
 * Picks random spawn points around a target. The angle, in degrees, comes from one range or from
 * several ranges weighted by their Spread(), and the distance comes from a range; the two form an
 * offset in the XY plane. The overloads differ in whether the point goes to a Transform or an out
 * parameter, and in whether they return the chosen angle.
 */
using UnityEngine;

public class SpawnUtils
{
    public static float RandomizePosition(Transform transform, Vector3 targetPosition, FloatRange distanceRange, FloatRange angleRange)
    {
        float spawnAngle = RandomizeAngle(angleRange);
        RandomizePosition(transform, targetPosition, distanceRange, spawnAngle);
        return spawnAngle;
    }

    public static float RandomizePosition(Transform transform, Vector3 targetPosition, FloatRange distanceRange, FloatRange[] angleRanges)
    {
        float spawnAngle = RandomizeAngle(angleRanges);
        RandomizePosition(transform, targetPosition, distanceRange, spawnAngle);
        return spawnAngle;
    }

    /// <summary>
    /// The target's z is kept, because the offset has zero z.
    /// </summary>
    public static void RandomizePosition(Transform transform, Vector3 targetPosition, FloatRange distanceRange, float spawnAngle)
    {
        float dist = Random.Range(distanceRange.min, distanceRange.max);
        transform.position = RandomizePosition(targetPosition, distanceRange, spawnAngle);
    }

    public static Vector3 RandomizePosition(Vector3 targetPosition, FloatRange distanceRange, float spawnAngle)
    {
        float dist = Random.Range(distanceRange.min, distanceRange.max);
        // Example: angle 90 and distance 10 give an offset of about (0, 10, 0).
        Vector3 spawnOffset = new Vector3(dist * Mathf.Cos(spawnAngle * Mathf.Deg2Rad),
            dist * Mathf.Sin(spawnAngle * Mathf.Deg2Rad));
        return targetPosition + spawnOffset;  
    }

    public static float RandomizePosition(out Vector3 outPosition, Vector3 targetPosition, FloatRange distanceRange, FloatRange angleRange)
    {
        float spawnAngle = RandomizeAngle(angleRange);
        outPosition= RandomizePosition(targetPosition, distanceRange, spawnAngle);
        return spawnAngle;
    }

    public static float RandomizePosition(out Vector3 outPosition, Vector3 targetPosition, FloatRange distanceRange, FloatRange[] angleRanges)
    {
        float spawnAngle = RandomizeAngle(angleRanges);
        outPosition = RandomizePosition(targetPosition, distanceRange, spawnAngle);
        return spawnAngle;
    }

    public static float RandomizeAngle(FloatRange angleRange)
    {
        return Random.Range(angleRange.min, angleRange.max);
    }

    /// <summary>
    /// With spreads 30 and 90, a draw of 50 is not below 30, becomes 20 after subtracting, and is
    /// below 90, so the result is the second range's min plus 20.
    /// </summary>
    public static float RandomizeAngle(FloatRange[] angleRanges)
    {
        if (angleRanges.Length == 1)
        {
            return RandomizeAngle(angleRanges[0]);
        }
        if (angleRanges.Length > 1)
        {
            float maxAngle = 0;
            for (int i = 0; i < angleRanges.Length; i++)
            {
                maxAngle += angleRanges[i].Spread();
            }
            float randomAngle = Random.Range(0, maxAngle);
            for (int i = 0; i < angleRanges.Length; i++)
            {
                if (randomAngle < angleRanges[i].Spread())
                {
                    return angleRanges[i].min + randomAngle;
                }
                randomAngle -= angleRanges[i].Spread();
            }
        }
        // An empty array returns 0, as does a draw that passes every range.
        return 0;

    }
}
