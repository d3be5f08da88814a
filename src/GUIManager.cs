/*
 * Shows the elapsed time and star count from GameState and toggles the game between paused and
 * running. While enabled, it listens to GameState's static events. UpdateUI redraws the text on
 * each change event, and OnStateChanged fades and shrinks the pause button whenever the state
 * leaves Running, then restores it on return. The tweens ignore time scale because pausing sets
 * Time.timeScale to zero, which would otherwise freeze them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class GUIManager : MonoBehaviour
{

    public static GUIManager instance;

    public Text timeText;
    public Text starsText;
    public Button pauseButton;

    private GameState gameState;

	void Awake ()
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

    void Start()
    {
        // UpdateUI and OnPause read this cached reference, so they need Start to have run first.
        gameState = GameState.instance;
    }

    public void OnPause()
    {
        // In any state other than Running or Paused, the button does nothing.
        if (gameState.State == GameState.States.Running)
        {
            GameController.instance.Pause();
        }
        else if (gameState.State == GameState.States.Paused)
        {
            GameController.instance.Resume();
        }
    }

    void OnEnable()
    {
        // Static events hold references to their subscribers, so OnDisable must remove the same
        // handlers to stop calls to a disabled or destroyed manager.
        GameState.ChangedListeners += UpdateUI;
        GameState.StateChangedListeners += OnStateChanged;

    }

    void OnDisable()
    {
        GameState.ChangedListeners -= UpdateUI;
        GameState.StateChangedListeners -= OnStateChanged;
    }

    void HidePauseButton()
    {
        // iTween calls OnPauseButtonAlphaChange on this object every frame with the interpolated
        // value from 1 down to 0.
        iTween.ValueTo(gameObject,
            iTween.Hash("from", 1f,
                "to", 0f,
                "time", 0.3f,
                "onupdate", "OnPauseButtonAlphaChange", "ignoretimescale", true));
        iTween.ScaleTo(pauseButton.gameObject,
            iTween.Hash("scale", new Vector3(0.3f, 0.3f, 1f),
                "time", 0.4f, "ignoretimescale", true));
    }

    void ShowPauseButton()
    {
        iTween.ValueTo(gameObject,
            iTween.Hash("from", 0f,
                "to", 1f,
                "time", 0.4f,
                "onupdate", "OnPauseButtonAlphaChange", "ignoretimescale", true));
        iTween.ScaleTo(pauseButton.gameObject,
            iTween.Hash("scale", Vector3.one,
                "time", 0.4f, "ignoretimescale", true));
    }

    void OnPauseButtonAlphaChange(float alpha)
    {
        // Only alpha changes, and the button's tint is kept.
        pauseButton.image.color = new Color(
            pauseButton.image.color.r,
            pauseButton.image.color.g,
            pauseButton.image.color.b,
            alpha);
    }

    void OnStateChanged(GameState.States state)
    {
        if (state == GameState.States.Running)
        {
            ShowPauseButton();
        }
        else
        {
            HidePauseButton();
        }
    }

    void UpdateUI()
    {
        timeText.text = FormatTime(gameState.CurrentTime);
        starsText.text = gameState.StarsCollected.ToString();
    }

    private string FormatTime(int seconds)
    {
        StringBuilder strB = new StringBuilder();
        // Whole minutes are unpadded and seconds are two digits, so 125 seconds shows as "2:05".
        strB.Append(Mathf.FloorToInt(gameState.CurrentTime / 60));
        strB.Append(":");
        strB.Append((gameState.CurrentTime % 60).ToString("00"));
        return strB.ToString();
    }
}
