/*
 * Simulates a car engine's sound from a scripted driver rather than from real input. Start adds
 * seven AudioSources to this GameObject, starts six looping clips and launches Drive, which in
 * turn starts FakeRacer. FakeRacer switches currentDecision on timers, and Drive moves rpmCurrent
 * and gearCurrent each frame according to that decision. Update reads the shared rpmCurrent,
 * gearCurrent and currentDecision to set volumes and pitches, start short volume stutters and
 * toggle the skid loop. effectsSource plays one-shot backfire and turbo-dump clips on top of the
 * loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EngineAudio : MonoBehaviour
{
    public AudioClip engineRunClip;
    public AudioClip gearSwitchClip;
    public AudioClip turboDumpClip;
    public AudioClip turboClip;
    public AudioClip windClip;
    public AudioClip rumbleClip;
    public AudioClip backfire;
    public AudioClip skidClip;
    private AudioSource engineAudioSource;
    private AudioSource gearAudioSource;
    private AudioSource turboAudioSource;
    private AudioSource windAudioSource;
    private AudioSource rumbleAudioSource;
    private AudioSource effectsSource;
    private AudioSource skidSource;

    /// <summary>
    /// These flags are read only in Start, to set each source's enabled state, and nothing here
    /// changes them afterwards.
    /// </summary>
    private bool turboOn = true;
    private bool engineOn = true;
    private bool windOn = true;
    private bool rumbleOn = true;
    private bool gearOn = true;
    private bool skidOn = true;
    /// <summary>
    /// Master multiplier for the engine, wind, turbo and gear volumes; the rumble and skid volumes
    /// ignore it.
    /// </summary>
    public float volume = 1f;
    /// <summary>
    /// Set to 0.2 or 1 by ApplyDirtyVolume and multiplied into the engine volume only, which makes
    /// the engine stutter.
    /// </summary>
    public float dirtVolume = 1f;

    /// <summary>
    /// Shared state: FakeRacer writes it on timers and Drive flips between RevUp and RevDown
    /// itself. It keeps the enum's default value until FakeRacer sets RevUp after two seconds.
    /// </summary>
    private DriveDecision currentDecision;
    /// <summary>
    /// A fraction of rpmMax, so with rpmMax at 1 it is the rev fraction itself; it is not clamped,
    /// and a RevUp step can push it slightly past 1.
    /// </summary>
    private float rpmCurrent;
    public int gearCurrent = 1;
    int gearMax = 6;
    float rpmMax = 1f;
    /// <summary>
    /// Non-null while a stutter coroutine runs, which stops CheckDirtyVolume from starting a second
    /// one.
    /// </summary>
    private Coroutine dirtyVolumeMixer;

    // Start is called before the first frame update
    void Start()
    {
        engineAudioSource = gameObject.AddComponent<AudioSource>();
        windAudioSource = gameObject.AddComponent<AudioSource>();
        rumbleAudioSource = gameObject.AddComponent<AudioSource>();
        gearAudioSource = gameObject.AddComponent<AudioSource>();
        turboAudioSource = gameObject.AddComponent<AudioSource>();
        effectsSource = gameObject.AddComponent<AudioSource>();
        skidSource = gameObject.AddComponent<AudioSource>();

        engineAudioSource.enabled = engineOn;
        engineAudioSource.clip = engineRunClip;
        engineAudioSource.loop = true;
        engineAudioSource.Play();

        windAudioSource.enabled = windOn;
        windAudioSource.clip = windClip;
        windAudioSource.loop = true;
        windAudioSource.Play();

        rumbleAudioSource.enabled = rumbleOn;
        rumbleAudioSource.clip = rumbleClip;
        rumbleAudioSource.loop = true;
        rumbleAudioSource.Play();

        turboAudioSource.enabled = turboOn;
        turboAudioSource.clip = turboClip;
        turboAudioSource.loop = true;
        turboAudioSource.Play();

        gearAudioSource.enabled = gearOn;
        gearAudioSource.clip = gearSwitchClip;
        gearAudioSource.loop = true;
        // The gear clip loops as well, so how loud it is depends entirely on the volume set in
        // AdjustPitch.
        gearAudioSource.Play();

        skidSource.enabled = skidOn;
        skidSource.clip = skidClip;
        skidSource.loop = true;
        skidSource.Play();

        StartCoroutine(Drive());
    }

    // Update is called once per frame
    void Update()
    {
        // CheckDirtyVolume runs first so that AdjustPitch uses the current dirtVolume in the same
        // frame.
        CheckDirtyVolume();
        AdjustPitch();
        PlaySkid();
    }

    private void AdjustPitch()
    {   
        float revs = rpmCurrent / rpmMax;
        // Example: gear 3 at revs 0.8 gives 3 × 0.8 × 40 / 240 = 0.4, so the wind volume is 0.3 ×
        // volume; gear 6 at full revs gives 1.0.
        float gearedRevs = gearCurrent * revs * 40f / 240f;

        // Engine volume runs from 0.5 at zero revs to 1 at full revs, and pitch runs from 0.5 to
        // 3; revs 0.4 gives volume 0.7 and pitch 1.5.
        engineAudioSource.volume = (0.5f + revs / 2f) * volume * dirtVolume;
        engineAudioSource.pitch = 0.5f + revs * 2.5f;

        windAudioSource.volume = gearedRevs * 0.75f * volume;

        turboAudioSource.pitch = revs * 3f;
        turboAudioSource.volume = revs * 1.5f * volume;

        gearAudioSource.pitch = 1f;
        // Both of these expressions are zero at revs 0.5 and positive only above it; revs 0.9
        // gives a gear volume of 0.48 × volume and a rumble volume of 0.8.
        gearAudioSource.volume = (revs - 0.5f) * 1.2f * volume;

        rumbleAudioSource.volume = (revs - 0.5f) * 2f;
    }

    public void CheckDirtyVolume()
    {
        if (dirtyVolumeMixer == null)
        {
            // Only rpm above 0.55 counts, scaled down heavily: rpm 0.95 gives a 0.004 chance per
            // frame, and RevUp adds 0.1, making about a 10% chance per frame.
            var randDirt = Mathf.Clamp(rpmCurrent - 0.55f, 0f, rpmCurrent) * 0.01f;
            if (currentDecision == DriveDecision.RevUp)
            {
                randDirt += 0.1f;
            }
            if (randDirt > UnityEngine.Random.value)
            {
                // Each stutter lasts between 0.4 and 0.6 seconds.
                dirtyVolumeMixer = StartCoroutine(ApplyDirtyVolume(Random.Range(0.4f, 0.6f)));
            }
        }
    }

    IEnumerator ApplyDirtyVolume(float playTime)
    {
        // Waits a frame first, so the caller has stored the handle before this clears it.
        yield return null;
        float timer = 0f;
        float freq = 0.03f;
        // The stutter ends early once rpm falls to 0.6 or below. Each cycle keeps the volume at
        // 0.2 for about 0.03 s and then at 1 for about 0.03 s, after which the timer resets.
        while (playTime > 0 && rpmCurrent > 0.6f)
        {
            playTime -= Time.deltaTime;
            timer += Time.deltaTime;
            if (timer > freq)
            {
                dirtVolume = 1f;
                if (timer > 2 * freq)
                {
                    timer = 0f;
                }
            }
            else
            {
                dirtVolume = 0.2f;
            }
            yield return null;
        }
        // Restores full volume and clears the handle, so CheckDirtyVolume can start the next
        // stutter.
        dirtVolume = 1f;
        dirtyVolumeMixer = null;
    }

    public void PlaySkid()
    {
        // The skid loop sounds only while braking, at a fixed 0.5 that ignores the volume field;
        // the Play call in Start is stopped on the first frame that is not braking.
        if (currentDecision == DriveDecision.brake)
        {
            if (!skidSource.isPlaying)
            {
                skidSource.Play();
            }
            skidSource.volume = 0.5f;
        }
        else if (skidSource.isPlaying)
        {
            skidSource.Stop();
        }
    }

    IEnumerator Drive()
    {
        // FakeRacer runs as its own coroutine beside this loop, and the two communicate only
        // through currentDecision.
        StartCoroutine(FakeRacer());

        while (true)
        {
            // These are separate ifs, not else-ifs, so a decision changed by one block, such as
            // RevUp to RevDown, is handled by the next block in the same frame.
            if (currentDecision == DriveDecision.RevUp)
            {
                if (rpmCurrent < rpmMax)
                {
                    // Revving climbs 3 per second, so going from zero to max takes about a third
                    // of a second, while RevDown falls at only 0.4 per second.
                    rpmCurrent += 3f * Time.deltaTime;
                }
                else
                {
                    currentDecision = DriveDecision.RevDown;
                }
            }
            if (currentDecision == DriveDecision.RevDown)
            {
                if (rpmCurrent > 0.2f)
                {
                    rpmCurrent -= 0.4f * Time.deltaTime;
                    // Per-frame chances: 0.5% to rev up again early and 2% to backfire at a random
                    // volume.
                    if (UnityEngine.Random.value < 0.005f)
                    {
                        currentDecision = DriveDecision.RevUp;
                    }
                    if (UnityEngine.Random.value < 0.02f)
                    {
                        effectsSource.PlayOneShot(backfire, UnityEngine.Random.value);
                    }
                }
                else
                {
                    // At the 0.2 floor the whole loop pauses for a random 0 to 1 second before
                    // revving again.
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1f));
                    currentDecision = DriveDecision.RevUp;
                }
            }
            if (currentDecision == DriveDecision.throttle)
            {
                // Acceleration shrinks with gear: gear 1 gains 0.2 × 5/6 ≈ 0.167 per second, and
                // gear 6 gains nothing, so rpm stops rising in top gear.
                rpmCurrent += 0.2f * ((float)(gearMax - gearCurrent) / gearMax) * Time.deltaTime;
                if (rpmCurrent >= rpmMax - 0.1f)
                {
                    if (gearCurrent < gearMax)
                    {
                        effectsSource.PlayOneShot(turboDumpClip, 0.25f);
                        gearCurrent += 1;
                        // This uses the new gear. Example: rpm 0.9 shifting into gear 2 drops by
                        // 0.9 × 4/6 × 0.4 + 0.2 = 0.44, leaving 0.46.
                        rpmCurrent -= rpmCurrent * ((float)(gearMax - gearCurrent) / gearMax) * 0.4f + 0.2f;
                    }
                }
            }
            if (currentDecision == DriveDecision.clutch)
            {
                // Clutch decays rpm by 10% per second and brake by 30%; at 0.5 or below each
                // shifts down one gear and adds 0.2 rpm, but never below gear 1.
                rpmCurrent -= rpmCurrent * 0.1f * Time.deltaTime;
                if (UnityEngine.Random.value < 0.02f)
                {
                    effectsSource.PlayOneShot(backfire, UnityEngine.Random.value);
                }
                if (rpmCurrent <= 0.5f)
                {
                    if (gearCurrent > 1)
                    {
                        gearCurrent -= 1;
                        rpmCurrent += 0.2f;
                    }
                }
            }
            if (currentDecision == DriveDecision.brake)
            {
                rpmCurrent -= rpmCurrent * 0.3f * Time.deltaTime;
                if (UnityEngine.Random.value < 0.02f)
                {
                    effectsSource.PlayOneShot(backfire, UnityEngine.Random.value);
                }
                if (rpmCurrent <= 0.5f)
                {
                    if (gearCurrent > 1)
                    {
                        gearCurrent -= 1;
                        rpmCurrent += 0.2f;
                    }
                }
            }
            // One step per frame, which is why every rate above is scaled by Time.deltaTime.
            yield return null;
        }
    }
    IEnumerator FakeRacer()
    {
        // The scripted run is 2 s of idle, 5 s of revving and 6 s of throttle, then a change every
        // 2, 3 or 4 s: throttle while in gear 1, throttle then a 50/50 choice of clutch or brake,
        // and any other decision back to throttle.
        yield return new WaitForSeconds(2f);
        currentDecision = DriveDecision.RevUp;
        yield return new WaitForSeconds(5f);
        float timer = 6f;
        currentDecision = DriveDecision.throttle;
        yield return new WaitForSeconds(timer);

        while (true)
        {
            if (gearCurrent < 2)
            {
                currentDecision = DriveDecision.throttle;
            }
            else if (currentDecision == DriveDecision.throttle)
            {
                if (UnityEngine.Random.value < 0.5f)
                {
                    currentDecision = DriveDecision.clutch;
                }
                else
                {
                    currentDecision = DriveDecision.brake;
                }
            }
            else
            {
                currentDecision = DriveDecision.throttle;
            }
            // The integer overload excludes the upper bound, so the wait is 2, 3 or 4 seconds.
            timer = Random.Range(2, 5);
            yield return new WaitForSeconds(timer);
        }
    }
}
