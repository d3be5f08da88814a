/*
 * Steers the player's left and right trail particle systems, plus any extra ones, by heading and
 * tilt. Awake records each system's base angle in radians, its base emission rate and its base
 * local height. UpdateTrail turns every particle's start rotation against endAngle. When active,
 * it also moves emission from one side to the other with tilt and moves each trail's height
 * through GetPositionAdjustment's piecewise-linear curve.
 */
using UnityEngine;

public class PlayerTrail : MonoBehaviour
{
    public ParticleSystem trailLeft;
    public ParticleSystem trailRight;

    public ParticleSystem[] additionalParticleSystems;

    private float leftBaseAngle;
    private float rightBaseAngle;
    /// <summary>
    /// Public, but Awake replaces it with one entry for each additional system.
    /// </summary>
    public float[] additionalSystemsBaseAngle;

    private float leftBaseEmissionRate;
    private float rightBaseEmissionRate;

    private float leftBaseY;
    private float rightBaseY;

    public bool active = true;
    public float emissionRateAdjustment = 0.5f;

    public float adjustment1Up;
    public float adjustment1Down;

    public float adjustment2Up;
    public float adjustment2Down;

    public float adjustment3Up;
    public float adjustment3Down;

    public float adjustment4Up;
    public float adjustment4Down;

    void Awake()
    {
        // Euler angles are in degrees, and particle start rotation is in radians.
        leftBaseAngle = trailLeft.transform.eulerAngles.z * Mathf.Deg2Rad;
        rightBaseAngle = trailRight.transform.eulerAngles.z * Mathf.Deg2Rad;
        leftBaseEmissionRate = trailLeft.emissionRate;
        rightBaseEmissionRate = trailRight.emissionRate;
        leftBaseY = trailLeft.transform.localPosition.y;
        rightBaseY = trailRight.transform.localPosition.y;
        additionalSystemsBaseAngle = new float[additionalParticleSystems.Length];
        for (int i = 0; i < additionalParticleSystems.Length; i++)
        {
            additionalSystemsBaseAngle[i] = additionalParticleSystems[i].transform.eulerAngles.z*Mathf.Deg2Rad;
        }
    }

    public void UpdateTrail(float endAngle, float tilt, bool flip)
    {
        trailLeft.startRotation = - endAngle + leftBaseAngle;
        trailRight.startRotation = - endAngle + rightBaseAngle;
        for (int i = 0; i < additionalParticleSystems.Length; i++)
        {
            additionalParticleSystems[i].startRotation = -endAngle + additionalSystemsBaseAngle[i];
        }
        // Rotation is updated even when inactive; emission and height are not.
        if (active == false)
        {
            return;
        }

        // Example: tilt 0.4 with adjustment 0.5 scales left emission by 0.8 and right by 1.2.
        trailLeft.emissionRate = leftBaseEmissionRate * (1 - tilt * emissionRateAdjustment);
        trailRight.emissionRate = rightBaseEmissionRate * (1 + tilt * emissionRateAdjustment);

        float abstilt = Mathf.Abs(tilt);

        // flip swaps which side uses the Up table and which uses the Down table.
        trailLeft.transform.localPosition = new Vector3(trailLeft.transform.localPosition.x,
            leftBaseY*GetPositionAdjustment(abstilt, flip),
            trailLeft.transform.localPosition.z);
        trailRight.transform.localPosition = new Vector3(trailRight.transform.localPosition.x,
            rightBaseY * GetPositionAdjustment(abstilt, !flip),
            trailRight.transform.localPosition.z);
    }

    /// <summary>
    /// The adjustment heights are divided by leftBaseY, so multiplying the result by the base Y
    /// gives those heights; v0 = 1 keeps the base height. Tilt up to 0.1 returns 1, above 0.9
    /// returns v4, and between them each 0.2-wide band interpolates between neighbouring values.
    /// </summary>
    float GetPositionAdjustment(float tilt, bool up)
    {
        float oneOveroffset= 1f / leftBaseY;
        float v0 = 1;
        float v1 = (up ? adjustment1Up : adjustment1Down)*oneOveroffset;
        float v2 = (up ? adjustment2Up : adjustment2Down)*oneOveroffset;
        float v3 = (up ? adjustment3Up : adjustment3Down)*oneOveroffset;
        float v4 = (up ? adjustment4Up : adjustment4Down)*oneOveroffset;

        if (tilt > 0.9f)
        {
            return v4;
        }

        float minValue, maxValue, minRef, maxRef;

        if (tilt > 0.7f)
        {
            minValue = v3;
            maxValue = v4;
            minRef = 0.7f;
            maxRef = 0.9f;
        }
        else if (tilt > 0.5f)
        {
            minValue = v2;
            maxValue = v3;
            minRef = 0.5f;
            maxRef = 0.7f;
        }
        else if (tilt > 0.3f)
        {
            minValue = v1;
            maxValue = v2;
            minRef = 0.3f;
            maxRef = 0.5f;
        }
        else if (tilt > 0.1f)
        {
            minValue = v0;
            maxValue = v1;
            minRef = 0.1f;
            maxRef = 0.3f;
        }
        else
        {
            return v0;
        }

        // invDif·tilt + yintercept equals (tilt − minRef)/(maxRef − minRef); for tilt 0.6 in
        // 0.5..0.7 that is 5·0.6 − 2.5 = 0.5.
        float dist = maxValue - minValue;
        float invDif = 1f/(maxRef - minRef);
        float yintercept = -invDif*minRef;

        // Linear in tilt between the band's reference points, e.g. tilt 0.15 in 0.1..0.3 gives v0 +
        // 0.25·(v1 − v0).
        return dist*(invDif*tilt + yintercept) + minValue; 
    }

    public void Stop()
    {
        trailLeft.Stop();
        trailRight.Stop();
        for (int i = 0; i < additionalParticleSystems.Length; i++)
        {
            additionalParticleSystems[i].Stop();
        }
    }

    public void Play()
    {
        trailLeft.Play();
        trailRight.Play();
        for (int i = 0; i < additionalParticleSystems.Length; i++)
        {
            additionalParticleSystems[i].Play();
        }
    }
}
