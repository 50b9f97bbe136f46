using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One rung of the money tree: its number and its prize.
/// </summary>
public class MoneyTreeValues : MonoBehaviour
{
    public Text number;
    public Text value;
}
