/*
 * Each frame waits for the X key and, on the first press only, asks the networked manager to fire
 * the game-started event; GoToMenu stacks the board scene on loaded scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestBootstrapManager : MonoBehaviour
{
    static TestBootstrapManager instance;
    string menuName = "BoardSceneNew";
    bool _started;

    private void Awake()
    {
        instance = this;
    }

    public void GoToMenu()
    {
        SceneManager.LoadScene(menuName, LoadSceneMode.Additive);
    }

    private void Update()
    {
        if (_started) return;

        if (Input.GetKeyDown(KeyCode.X))
        {
            Debug.Log("YEAYUH!");
            // Set before firing, so later frames return at once.
            _started = true;
            TestBootstrapNetworkManager.FireOnGameStartedServerStatic();
            Debug.Log("STARTING!!!!!!!!");
        }
    }
}
