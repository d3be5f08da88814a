/*
 * Holds the round's counters, elapsed seconds and current phase, and broadcasts them through two
 * static events. Restart zeroes the counters, records the start time and starts a coroutine that
 * refreshes the elapsed whole seconds every half second. GameOver and EndGame stop that coroutine
 * and take one final reading. ChangedListeners fires when a counter or the shown time changes, and
 * StateChangedListeners fires only on a real change of state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameState : MonoBehaviour
{
    public static GameState instance;

    public enum States { Ready, Running, Paused, Ended, Tutorial }
    public delegate void OnChanged();
    public delegate void OnStateChanged(States state);
    public static event OnStateChanged StateChangedListeners;
    public static event OnChanged ChangedListeners;

    /// <summary>
    /// Example: 3 stars and 42 seconds give 30 + 42 = 72.
    /// </summary>
    public int StarsScore { get {return starsCollected * starsScoreMultiplier;} }
    public int TimeScore { get { return currentTime * timeScoreMultiplier; } }
    public int Score { get { return StarsScore + TimeScore; } }

    private int starsScoreMultiplier = 10;
    private int timeScoreMultiplier = 1;

    /// <summary>
    /// Starts as Ready, the first enum value.
    /// </summary>
    private States state;
    private int numMissiles;
    private int activeMissiles;
    private float startTime;
    private int currentTime;
    private int starsCollected;
    private int numSpawns;

    public States State { get { return state; } }
    public int NumMissiles { get { return numMissiles; } }
    public int ActiveMissiles { get { return activeMissiles; } }
    public int CurrentTime { get { return currentTime; } }
    public int StarsCollected { get { return starsCollected; } }
    public int NumSpawns { get { return numSpawns; } }

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void Restart()
    {
        numSpawns = 0;
        numMissiles = 0;
        currentTime = 0;
        starsCollected = 0;
        activeMissiles = 0;
        startTime = Time.time;
        DispatchChangeEvent();
        // Started by name so that StopCoroutine with the same name can end it.
        StartCoroutine("CheckCurrentTime");
        ChangeState(States.Running);
    }

    public void Tutorial()
    {
        ChangeState(States.Tutorial);
    }

    public void Pause()
    {
        ChangeState(States.Paused);
    }

    public void Resume()
    {
        ChangeState(States.Running);
    }

    public void GameOver()
    {
        ChangeState(States.Ended);
        StopCoroutine("CheckCurrentTime");
        UpdateCurrentTime();
    }

    public void EndGame()
    {
        ChangeState(States.Ready);
        StopCoroutine("CheckCurrentTime");
        UpdateCurrentTime();
    }

    public void StarCollected()
    {
        starsCollected++;
        DispatchChangeEvent();
    }

    public void MissileSpawned()
    {
        numMissiles++;
        activeMissiles++;
        DispatchChangeEvent();
    }

    public void MissilesVollySpawned()
    {
        numSpawns++;
        DispatchChangeEvent();
    }

    internal void MissileDestroyed()
    {
        // Sends no change event, unlike the spawn counters.
        activeMissiles--;
    }

    IEnumerator CheckCurrentTime()
    {
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            UpdateCurrentTime();
            yield return new WaitForSeconds(0.5f);
        }
    }

    void UpdateCurrentTime()
    {
        // Time.time does not advance while timeScale is 0, so paused time is left out of the
        // elapsed seconds.
        float cTime = Mathf.Floor(Time.time - startTime);
        // The int is compared to the floored float, so listeners fire at most once per whole
        // second.
        if (currentTime != cTime)
        {
            currentTime = (int)cTime;
            DispatchChangeEvent();
        }
    }

    void ChangeState(States state)
    {
        // Setting the current state again sends no notification.
        if (this.state != state)
        {
            this.state = state;
            if (StateChangedListeners != null)
            {
                StateChangedListeners(this.state);
            }
        }
    }

    private void DispatchChangeEvent()
    {
        if (ChangedListeners == null)
        {
            return;
        }
        ChangedListeners();
    }
}
