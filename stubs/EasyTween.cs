// A small replacement of the EasyTween UI animation asset: no motion, each call moves its object
// the other way between open (shown) and closed (hidden).
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    public void OpenCloseObjectAnimation()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
