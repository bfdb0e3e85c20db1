/*
 * Shows or hides this popup's game object, replaying its start animation from the beginning when
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerfectRollPopup : MonoBehaviour
{
    public Animator animator;
    
    public void TurnOn(){
        this.gameObject.SetActive(true);
        animator.Play("start", 0, 0f);
    }
    
    public void TurnOff() {
        this.gameObject.SetActive(false);
    }
}
