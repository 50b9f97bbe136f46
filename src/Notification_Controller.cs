using UnityEngine;

/// <summary>
/// The challenge notification view on Main.
/// </summary>
public class Notification_Controller : MonoBehaviour
{
    public GameObject notificationScrollview;
}
