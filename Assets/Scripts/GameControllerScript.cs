/*
 * Runs the game's state machine, score, spawn timing and an arrow pointing at an off-screen enemy.
 * A single persistent instance owns CurrentGameState, which other scripts read each frame and also
 * set directly, for example to DYING or WORMHOLE. Start builds pools of five enemies and ten
 * health packs from prefabs. During MAINGAMELOOP these are activated round-robin on timers, and
 * GAMEOVERINIT disables them all, saves the best score and posts the result. The Animator plays
 * the menu and transition clips around these states.
 */
using UnityEngine;

/// <summary>
/// Update has no case for DYING and no exit from GAMEOVER, so those states last until
/// CurrentGameState is set from outside Update, for example through SetGameState.
/// </summary>
public enum GameState {
    MENU, INITGAME, MAINGAMELOOP, DYING, DEAD, GAMEOVERINIT, GAMEOVER, WORMHOLE
}

public class GameControllerScript : MonoBehaviour {
    public static GameControllerScript Instance { get; private set; }
    public GameState CurrentGameState { get; set; }

    public GameObject enemyIndicator;

    public GameObject enemy;
    /// <summary>
    /// enemyIndex is the next slot to activate and wraps to 0, so after five spawns an enemy that
    /// is still active is placed again and revived.
    /// </summary>
    WHGeneratorScript[] enemies;
    int enemyIndex;

    public GameObject healthPack;
    HealthpackScript[] healthPacks;
    int healthPackIndex;

    public TextMesh tmScore;
    public TextMesh tmBestScore;
    private float score;
    private float bestScore;

    Animator anim;

    float lastEnemySpawn;
    public float enemySpawRate;
    float gameStartTime;

    /// <summary>
    /// endTime is the number of seconds after game start at which the enemy spawn interval has
    /// moved linearly from startSpawnRate to endSpawnRate.
    /// </summary>
    public float endTime;
    public float endSpawnRate;
    public float startSpawnRate;

    float lastHealthSpawn;
    public float healthSpawRate;

    public AudioClip sfxHole;

    //awake
    //---------------------------------------------------------------------------------------//
    void Awake() {
        if(Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    //start
    //---------------------------------------------------------------------------------------//
    void Start() {
        score = 0;
        // A missing key returns 0, so the first run shows a best score of 0.
        bestScore = PlayerPrefs.GetFloat("BestScore");

        enemies = new WHGeneratorScript[5];
        enemyIndex = 0;
        for(int i = 0; i < enemies.Length; i++) {
            // The enemy script sits on a child of the prefab instance, hence
            // GetComponentInChildren. Disable hides the whole instance until Activate.
            enemies[i] = Instantiate(enemy).GetComponentInChildren<WHGeneratorScript>();
            enemies[i].Disable();
        }

        healthPacks = new HealthpackScript[10];
        healthPackIndex = 0;
        for(int i = 0; i < healthPacks.Length; i++) {
            healthPacks[i] = Instantiate(healthPack).GetComponent<HealthpackScript>();
            healthPacks[i].Disable();
        }

        anim = GetComponent<Animator>();
        CurrentGameState = GameState.MENU;
        anim.Play("MenuStartUp");
    }

    //update
    //---------------------------------------------------------------------------------------//
    void Update() {
        switch(Instance.CurrentGameState) {
            case GameState.MENU:
                // The format pads to four integer digits and three decimals; for example, 12.5
                // shows as 0012.500.
                tmScore.text = "SCORE " + score.ToString("0000.000");
                tmBestScore.text = "BEST " + bestScore.ToString("0000.000");
                if(Input.GetKeyDown(KeyCode.Space)) {
                    Instance.CurrentGameState = GameState.INITGAME;
                }
                break;
            case GameState.INITGAME:
                // INITGAME lasts one frame. It records the start time used by the spawn curve and
                // by the posted game time, resets the score, and moves straight to MAINGAMELOOP.
                gameStartTime = Time.time;
                score = 0;
                anim.Play("HideMenu");
                Instance.CurrentGameState = GameState.MAINGAMELOOP;
                break;
            case GameState.MAINGAMELOOP:
                //update score
                //--------------------------------------------//
                score += Time.deltaTime;
                if(bestScore < score) {
                    bestScore = score;
                }
                tmScore.text = "SCORE " + score.ToString("0000.000");
                tmBestScore.text = "BEST " + bestScore.ToString("0000.000");

                if(Input.GetKeyDown(KeyCode.Escape)) {
                    Instance.CurrentGameState = GameState.GAMEOVERINIT;
                }
                //spawn enemies
                //--------------------------------------------//

                enemySpawRate = Mathf.Lerp(startSpawnRate, endSpawnRate, (Time.time - gameStartTime) / endTime);


                // Lerp clamps its factor to [0,1], so the interval computed above eases toward
                // endSpawnRate over endTime seconds and then stays there. For example, with 5, 1
                // and 60, an enemy spawns every 3 s after 30 s of play. A spawn fires once more
                // than that interval has passed since the last one.
                if(lastEnemySpawn + enemySpawRate < Time.time) {
                    lastEnemySpawn = Time.time;
                    enemies[enemyIndex].Activate();

                    enemyIndex++;
                    if(enemyIndex >= enemies.Length) {
                        enemyIndex = 0;
                    }
                }

                // Health packs use a fixed interval and their own ring of ten.
                if(lastHealthSpawn + healthSpawRate < Time.time) {
                    lastHealthSpawn = Time.time;
                    healthPacks[healthPackIndex].Activate();

                    healthPackIndex++;
                    if(healthPackIndex >= healthPacks.Length) {
                        healthPackIndex = 0;
                    }
                }
                ShowArrow();
                break;
            case GameState.WORMHOLE:
                // The hole clip is played every frame while in WORMHOLE. Escape or Q ends the run
                // through DEAD and then GAMEOVERINIT.
                anim.Play("HOLE");
                if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q)) {
                    Instance.CurrentGameState = GameState.DEAD;
                }
                break;
            case GameState.DEAD:
                // DEAD is a one-frame pass-through to GAMEOVERINIT.
                Instance.CurrentGameState = GameState.GAMEOVERINIT;
                break;
            case GameState.GAMEOVERINIT:

                //this is cleanup
                hottestEnemy = null;
                // With hottestEnemy cleared, ShowArrow hides the arrow.
                ShowArrow();
                PlayerPrefs.SetFloat("BestScore", bestScore);

                // Posts the final score and the seconds since INITGAME.
                WWWScript.PostScore(score,Time.time-gameStartTime);

                for(int i = 0; i < enemies.Length; i++) {
                    enemies[i].Disable();
                }
                for(int i = 0; i < healthPacks.Length; i++) {
                    healthPacks[i].Disable();
                }
                Instance.CurrentGameState = GameState.GAMEOVER;
                break;
            case GameState.GAMEOVER:
                // GAMEOVER replays the menu intro each frame; nothing in Update moves on from it.
                anim.Play("MenuStartUp");
                break;
            default:
                break;
        }
    }

    WHGeneratorScript hottestEnemy;
    float hottestValue;
    /// <summary>
    /// Points an arrow left or right toward the enemy chosen by SetHot when that enemy is more than
    /// 15 units from the player along x. Otherwise, or when there is no living target, the arrow is
    /// scaled to zero. A dead target is dropped and hottestValue reset so that SetHot can pick
    /// again.
    /// </summary>
    private void ShowArrow() {
        if(hottestEnemy == null || (hottestEnemy != null && !hottestEnemy.isAlive)) {
            hottestEnemy = null;
            hottestValue = 0;
            enemyIndicator.transform.localScale = Vector3.zero;
        }

        if(hottestEnemy != null && hottestEnemy.isAlive) {
            float distance = hottestEnemy.transform.position.x - PlayerController.Instance.transform.position.x;
            if(Mathf.Abs(distance) > 15) {
                // An x scale of -1 flips the arrow to point left. A distance of -20 gives
                // (-1,1,1), while a distance of 10 hides the arrow.
                enemyIndicator.transform.localScale = new Vector3(distance < 0 ? -1 : 1, 1, 1);
            } else {
                enemyIndicator.transform.localScale = Vector3.zero;
            }
        }
    }

    public void SetGameState(GameState gs) {
        CurrentGameState = gs;
    }
    private void PlaySfx(AudioClip ac) {
        AudioController.Play(sfxHole);
    }

    /// <summary>
    /// Keeps the reported enemy with the largest time since activation. Because hottestValue only
    /// grows until ShowArrow resets it, another enemy takes over only if it has been active longer.
    /// </summary>
    public void SetHot(WHGeneratorScript obj,float aliveTime) {
        if(aliveTime > hottestValue) {
            hottestEnemy = obj;
            hottestValue = aliveTime;
        }
    }
}
