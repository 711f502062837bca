using UnityEngine;

public class MainMenuAnim : MonoBehaviour {

    public EasyTween[] MenuParts;

    public void MainMenuOpenAnim()
    {
        PlayParts(true);
    }

    public void MainMenuCloseAnim()
    {
        PlayParts(false);
    }

    // Each EasyTween goes the other way at each call, so only the parts not yet there are played.
    void PlayParts(bool open)
    {
        for (int i = 0; i < MenuParts.Length; i++)
        {
            if (MenuParts[i].gameObject.activeSelf != open)
            {
                MenuParts[i].OpenCloseObjectAnimation();
            }
        }
    }
}
