/*
 * Instance methods for buttons forward to static scene loaders, so other code can switch scenes
 * without a MenuController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MenuController : MonoBehaviour
{
    public void ToPlay()
    {
        Play();
    }

    public void ToSplash()
    {
        Splash();
    }

    public void ToInstructions()
    {
        Instructions();
    }

    public void ToEnd()
    {
        End();
    }

    public static void Play()
    {
        SceneManager.LoadScene("Play");
        // LoadScene takes effect after this frame, so Tile.Reset runs before the Play scene's
        // objects start.
        Tile.Reset();
    }

    public static void Instructions()
    {
        SceneManager.LoadScene("Instructions");
    }
    
    public static void Splash()
    {
        SceneManager.LoadScene("Start");
    }
    
    public static void End()
    {
        SceneManager.LoadScene("End");
    }
}
