/*
 * Counts a field as a smart-object variable when it is public and carries exactly one
 * HideInInspector attribute.
 */
using System.Reflection;

public class iGUISmartObjectHelper
{
    public static bool IsFieldForVariable(FieldInfo field)
    {
        return field.IsPublic && field.GetCustomAttributes(typeof(UnityEngine.HideInInspector), false).Length == 1;
    }
}
