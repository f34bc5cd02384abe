/*
 * A marker attribute for serialized fields; it carries no data of its own.
 */
using UnityEngine;

namespace ValreVo.UnityHelpers
{
    public class EditorReadOnlyAttribute : PropertyAttribute
    { }
}
