/*
 * Splash screen that loads the "Home" scene asynchronously two seconds after it starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    void Start()
    {
        // Invoke finds the method by its name string, so renaming OnSplashComplete stops the scene
        // change.
        Invoke("OnSplashComplete", 2f);
    }

    void Update()
    {

    }

    public void OnSplashComplete()
    {
        SceneManager.LoadSceneAsync("Home");
    }
}
