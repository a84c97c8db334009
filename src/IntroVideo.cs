/*
 * Closes the intro video by invoking the onClick of the sibling CloseIntroVideoButton. This
 * happens once app initialization has finished, or when EndReached is called; EndReached has the
 * signature of a VideoPlayer end-of-clip handler.
 */
using UnityEngine;
using UnityEngine.Video;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;


public class IntroVideo : MonoBehaviour
{
    VideoPlayer videoPlayer;
    public int startDone;

    public GameObject manager;
    public General general;
    public ManageContent manageContent;


    void Awake()
    {
        manager = GameObject.FindGameObjectWithTag("Manager");
        general = manager.GetComponent<General>();
        manageContent = manager.GetComponent<ManageContent>();

        startDone = 0;
    }


    private void Update()
    {
        // Invokes the close button on every frame after initialization for as long as startDone
        // stays 0 and this object keeps updating.
        if (startDone == 0)
        {
            if(manageContent.appInitializationDone > 0)
            {
                transform.parent.Find("CloseIntroVideoButton").gameObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            }
        }
    }

    void EndReached(VideoPlayer vp)
    {
        transform.parent.Find("CloseIntroVideoButton").gameObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }



}
