/*
 * Wraps a dialog's Animator. The animator is turned off in Awake so the dialog keeps its initial
 * pose until Show or IsShowDialogSetting turns it on and sets isShow or Open. Hidden and MoveRight
 * only set bools, and all the parameter names must match those in the animator controller.
 */
using UnityEngine;

public class PopUpController : MonoBehaviour
{
    Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
        anim.enabled = false;
    }
    public void Show()
    {
        anim.enabled = true;
        anim.SetBool("isShow", true);
    }

    public void Hidden()
    {
        anim.SetBool("isShow", false);
    }
    public void MoveRight(bool isMoveRight)
    {
        anim.SetBool("isMoveRight", isMoveRight);
    }
    public void IsShowDialogSetting(bool isShow)
    {
        anim.enabled = true;
        anim.SetBool("Open", isShow);
    }

    public void AnimtionComplete()
    {

    }

}
