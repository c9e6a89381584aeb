/*
 * Decoration asset type that adds nothing to Element and can be created from the Create menu.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "newDecoration")]
public class Decoration : Element
{
}
