/*
 * Carries two inspector-hidden flags, isEditing and canEdit, and has no behavior of its own.
 */
using UnityEngine;

public class SmartObjectHolderRoot : MonoBehaviour
{
    [HideInInspector] public bool isEditing = false;
    [HideInInspector] public bool canEdit = true;
}
