using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene transition, kept across scene loads. ExitScene covers the screen, then loads the scene.
/// </summary>
public class TransManager : MonoBehaviour
{
    public static TransManager Instance;

    public Animator anim;

    private void Awake()
    {
        // Only the first instance stays; a later scene's copy destroys itself.
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void EnterScene()
    {
        anim.SetTrigger("Enter");
    }

    public void ExitScene(string sceneName)
    {
        StartCoroutine(ExitSceneC(sceneName));
    }

    /// <summary>
    /// Waits for the exit animation in real time, because the scene may be left while timeScale
    /// is 0.
    /// </summary>
    IEnumerator ExitSceneC(string sceneName)
    {
        anim.SetTrigger("Exit");
        yield return new WaitForSecondsRealtime(0.5f);
        Time.timeScale = 1;
        SceneManager.LoadScene(sceneName);
    }
}
