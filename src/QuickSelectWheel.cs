using UnityEngine;

/// <summary>
/// The editor's right-click wheel. Its ElementToolbarIcon children do the picking.
/// </summary>
public class QuickSelectWheel : MonoBehaviour
{
}
