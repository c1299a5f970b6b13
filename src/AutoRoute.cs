using UnityEngine;

/// <summary>
/// Marks a monster that finds its own way; UIBOSS only fetches it.
/// </summary>
public class AutoRoute : MonoBehaviour
{
}
