/*
 * Pauses and resumes the game by toggling the Animator's pause trigger, setting Time.timeScale
 * close to zero and disabling PlayerScript while paused. Escape is polled by a coroutine started
 * in Awake that yields every frame, and other code can call TogglePause directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    private bool isPaused = false;

    public void TogglePause()
    {
        GetComponent<Animator>().SetTrigger("PauseTrigger");
        if (isPaused)
        {
            Time.timeScale = 1f;
            isPaused = false;
        }
        else
        {
            Time.timeScale = 0.00001f;
            isPaused = true;
        }
        // The player sets the time scale every frame, so it rests while the game is paused.
        FindAnyObjectByType<PlayerScript>().enabled = !isPaused;
    }

    private IEnumerator UnscaledUpdate()
    {
        while (true)
        {
            if (Input.GetKeyDown(KeyCode.Escape))

            {

                TogglePause();

            }
            // Yielding null resumes the loop on the next frame, so Escape is checked once per
            // frame.
            yield return null;
        }
    }
    private void Awake()
    {
        StartCoroutine(UnscaledUpdate());

    }
    public void ReturnToMainMenu()
    {
        // Time.timeScale is global and survives a scene load, so normal speed is restored before
        // the menu loads.
        Time.timeScale = 1f;
        SceneManager.LoadScene("MainMenu");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
