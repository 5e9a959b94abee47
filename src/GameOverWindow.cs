/*
 * Game-over screen: on Awake it sends a game-over analytics event and hooks up the restart button,
 * whose click reloads the configured game scene.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverWindow : MonoBehaviour
{
    [SerializeField]
    private Button restartButton;
    [SerializeField]
    private string gameSceneName;

    private void Awake()
    {
        if (restartButton != null)
        {
            restartButton.onClick.AddListener(RestartButtonOnCkick);
        }
        AnalyticsEvent.GameOver(string.Empty);
    }

    private void RestartButtonOnCkick()
    {
        // Only a null name is skipped; LoadScene uses single mode, which closes all open scenes.
        if (gameSceneName != null)
        {
            LoadGameScene(gameSceneName);
        }
    }

    private void LoadGameScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
