/*
 * Runs the flow of a round by calling the spawn managers, camera, player and GameState singletons
 * in order. Start caches those singletons, so the public methods assume they already exist.
 * StartGame either goes through the tutorial, which freezes time until EndTutorial restarts the
 * state and spawning, or restarts at once. GameOver stops spawning, reports the score and opens
 * the end menu after endGameDelay, while EndGame resets everything and returns to the main menu.
 * Time.timeScale is the pause switch throughout.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController instance;

    public Player player;
    public EndGameMenu endGameMenu;
    public Tutorial tutorial;
    [HideInInspector]
    public GameState state;
    public float cameraYOffset = -20f;
    public float endGameDelay = 0.8f;

    private MissilesManager missilesManager;
    private StarsManager starsManager;
    private CameraController cameraController;
    private ReportManager reportManager;
    private GameState gameState;
    private PowerUpManager powerUpsManager;

    /// <summary>
    /// Serializable so its coefficients can be edited in the inspector; with a=1, b=0 and c=3,
    /// value(2) returns 7.
    /// </summary>
    [System.Serializable]
    public struct QuadraticFunction
    {
        public float a;
        public float b;
        public float c;
        public QuadraticFunction(float a, float b, float c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }

        public float value(float x)
        {
            return a * x * x + b * x + c;
        }
    }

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

    void Start()
    {
        missilesManager = MissilesManager.instance;
        starsManager = StarsManager.instance;
        powerUpsManager = PowerUpManager.instance;
        cameraController = CameraController.instance;
        reportManager = ReportManager.instance;
        gameState = GameState.instance;
    }

    public void PrepareGame()
    {
        // Ramps the camera speed from 1 to 20 over one second through SetCameraSpeed, and keeps
        // running even while time is frozen.
        iTween.ValueTo(gameObject,
            iTween.Hash("from", 1f,
                "to", 20f,
                "time", 1f,
                "onupdate", "SetCameraSpeed", "ignoretimescale", true));
        SetCameraOffset();
    }

    void SetCameraSpeed(float speed)
    {
        cameraController.speed = speed;
    }

    public void StartGame()
    {
        // Time may still be frozen from a pause or the tutorial, and spawning depends on scaled
        // time.
        Time.timeScale = 1f;
        missilesManager.Reset();
        starsManager.Reset();
        powerUpsManager.Reset();
        cameraController.speed = player.speed;
        if (Settings.instance.ShowTutorial)
        {
            ShowTutorial();
        }
        else
        {
            // Restart zeroes the counters and sets the state to Running before any spawner starts
            // reporting to it.
            gameState.Restart();
            starsManager.StartSpawning();
            powerUpsManager.StartSpawning();

            missilesManager.StartSpawning();
        }
    }

    public void EndGame()
    {
        Time.timeScale = 1f;
        gameState.EndGame();
        missilesManager.Reset();
        starsManager.Reset();
        powerUpsManager.Reset();
        cameraController.Reset();
        player.Reset();
        ScreenManager.instance.ShowMainMenu();
    }
    

    public void Restart()
    {
        player.Reset();
        SetCameraOffset();
        StartGame();
    }

    void SetCameraOffset()
    {
        // Touch input keeps the player centred, while other input types shift the camera by
        // cameraYOffset (-20 by default).
        cameraController.offset = new Vector2(0, (Settings.instance.InputType == Settings.InputTypes.Touch)?0:cameraYOffset);
    }

    void ShowTutorial()
    {
        Time.timeScale = 0F;
        gameState.Tutorial();
        // Time stays frozen until the tutorial calls EndTutorial back.
        tutorial.Show(EndTutorial);
    }

    public void EndTutorial()
    {
        // Records that the tutorial was seen, so the next StartGame goes straight to play.
        Settings.instance.TutorialShowed();
        Time.timeScale = 1f;
        gameState.Restart();
        starsManager.StartSpawning();
        powerUpsManager.StartSpawning();
        missilesManager.StartSpawning();
    }

    public void Pause()
    {
        Time.timeScale = 0;
        gameState.Pause();
    }

    public void Resume()
    {
        Time.timeScale = 1f;
        gameState.Resume();
        // Reapplies the offset from the input setting that is current when play resumes.
        SetCameraOffset();
    }

    public void StarCollected(GameObject star)
    {
        starsManager.StarCollected(star);
        gameState.StarCollected();
    }

    public void PowerUpCollected(GameObject powerUp)
    {
        powerUpsManager.PowerUpCollected(powerUp);
        // Only the Shield tag has an effect beyond returning the pickup to its manager.
        if (powerUp.CompareTag("Shield"))
        {
            player.ActivateShield();
        }
    }

    public void MissileDestroyed(Missile missile)
    {
        missilesManager.MissileDestroyed(missile);
        gameState.MissileDestroyed();
    }

    public void GameOver(Missile missile)
    {
        starsManager.StopSpawning();
        powerUpsManager.StopSpawning();
        missilesManager.StopSpawning();
        // Remaining missiles are given random targets and the camera slows, letting the scene play
        // on behind the menu.
        missilesManager.SetRandomTarget();
        cameraController.speed = 4f;
        cameraController.offset = new Vector2(0, -20f);
        gameState.GameOver();
        reportManager.ReportScore(gameState, missile.missileName);
        // Invoke uses scaled time, which is 1 here, so the menu appears after endGameDelay
        // seconds.
        Invoke("ShowEndGameMenu", endGameDelay);
    }

    void ShowEndGameMenu()
    {
        endGameMenu.Show();
    }
}
