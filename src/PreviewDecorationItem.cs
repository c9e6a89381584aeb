/*
 * Adds no members, so it behaves exactly as a PreviewItem.
 */
using UnityEngine;
using UnityEngine.Events;

public class PreviewDecorationItem : PreviewItem
{
}
