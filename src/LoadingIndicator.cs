/*
 * Spins clockwise at 300 degrees per second, and brings its parent to the front whenever enabled.
 */
using UnityEngine;

public class LoadingIndicator : MonoBehaviour
{
    #region ApplicationLifecycle
    private void OnEnable()
    {
        gameObject.transform.parent.transform.SetAsLastSibling();
    }

    private void Update()
    {
        gameObject.transform.Rotate(new Vector3(0, 0, -300f * Time.deltaTime));
    }
    #endregion
}
