using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The badge with the number of challenges to respond to.
/// </summary>
public class Notification_Count : MonoBehaviour
{
    public Text notificationCounttext;
}
