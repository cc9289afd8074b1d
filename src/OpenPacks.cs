/*
 * Popup that plays an opening animation for each given pack in turn, showing the pack's name and
 * setting its atlas as a global shader texture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OpenPacks : SimplePopup
{
    public Text packTitle;
    public Animator animator;
    private bool animationEndTrigger;

    public IEnumerator Animate(Packs[] toAnimate)
    {
        for (int i = 0; i < toAnimate.Length; i++)
        {
            packTitle.text = toAnimate[i].getName.ToUpper();

            Shader.SetGlobalTexture("_TiledParticleMainTex", toAnimate[i].packAtlas);

            animator.ResetTrigger("clicked");
            animator.SetTrigger("reset");

            // Waits frame by frame until EndAnimation is called, then clears the flag for the next
            // pack; after the last pack, or at once for an empty array, the popup closes.
            while (!animationEndTrigger)
            {
                yield return new WaitForEndOfFrame();
            }

            animationEndTrigger = false;
        }

        OnClose();
    }

    public void Clicked()
    {
        animator.SetTrigger("clicked");
    }

    public void EndAnimation()
    {
        animationEndTrigger = true;
    }
}
