/*
 * Forwards the end-of-animation event to the notification, because Unity sends animation events to
 * components on the Animator's own GameObject.
 */
using UnityEngine;

public class AchievementNotificationAnimListener : MonoBehaviour
{
    public AchievementNotification achievementNotification;

    public void EndAnimation()
    {
        achievementNotification.EndAnimation();
    }

}
