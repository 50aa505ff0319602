using UnityEngine;
using UnityEngine.Video;

public class PlayVideo : MonoBehaviour
{
    VideoPlayer vp;
    // Start is called before the first frame update
    void Start()
    {
        vp = GetComponent<VideoPlayer>();
    }

    /// <summary>
    /// Stop first so each click restarts the clip from the beginning.
    /// </summary>
    public void OnMouseDown(){
        vp.Stop();
        vp.Play();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
