using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public Animator pauseMenu;

    bool paused;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
            Debug.Log("Pause");
        }
    }

    public void Pause()
    {
        pauseMenu.gameObject.SetActive(true);
        // Each call toggles. The object is activated first so the Animator can also play the
        // closing animation.
        paused = !paused;
        pauseMenu.SetBool("paused", paused);

        if (!paused)
        {
            // Hiding waits half a second so the close animation has time to play before the menu
            // object is disabled, unless it was reopened meanwhile.
            StartCoroutine(waitForActive());
        }
    }

    public IEnumerator waitForActive()
    {
        yield return new WaitForSeconds(0.5f);
        pauseMenu.gameObject.SetActive(paused);
    }

    public void Exit()
    {
        SceneManager.LoadScene(0);
    }
}
