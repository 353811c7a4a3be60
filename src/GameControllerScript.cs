using UnityEngine;

/// <summary>
/// Holds what lasts between games (tokens, the time scale, the tutorial) and turns a click into
/// the moves that start a game and leave a finished one.
/// </summary>
public class GameControllerScript : MonoBehaviour
{
    public static GameControllerScript instance { get; private set; }

    public GlobalPanelScript globalPanelScript;

    public int tokens { get; private set; }

    private Sprite tutorial;

    void Awake()
    {
        GameControllerScript.instance = this;
    }

    /// <summary>
    /// A click dismisses a tutorial that shows; otherwise it starts play from Setup or Intro, and
    /// after a game is over it goes to Intro, which resets the field.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0) == false) return;

        GameSceneScript game = GameSceneScript.instance;

        if (tutorial != null)
        {
            tutorial = null;
        }
        else if (game.GetState() == GameSceneScript.EState.Setup || game.GetState() == GameSceneScript.EState.IntroOnStart || game.GetState() == GameSceneScript.EState.Intro)
        {
            game.SetState(GameSceneScript.EState.Start);
        }
        else if (game.IsGameOver())
        {
            game.SetState(GameSceneScript.EState.Intro);
        }
    }

    public void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
    }

    public void DisplayTutorial(Sprite sprite)
    {
        tutorial = sprite;
        Debug.Log("tutorial " + sprite.name);
    }

    public bool IsTutorialDisplayed()
    {
        return tutorial != null;
    }

    public void AwardTokens(int amount, string text)
    {
        tokens += amount;
        Debug.Log(text);
    }
}
