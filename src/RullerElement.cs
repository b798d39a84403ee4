using UnityEngine;

/// <summary>
/// A ruler mark of the rolling background.
/// </summary>
public class RullerElement : MonoBehaviour
{
}
