/*
 * Loads the scene at build index 1 one second after the splash wakes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{

    void Awake()
    {
        Invoke("GoToSC_DHR_MAIN", 1f);
    }
    private void GoToSC_DHR_MAIN()
    {
        SceneManager.LoadScene(1);
    }
}
