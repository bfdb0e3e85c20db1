// Stand-in for Odin Inspector (Sirenix.OdinInspector): the [Required] field attribute. The game's
// scripts name it without a using, so it stands in the global namespace. It only marks a field
// that the inspector must have set; it does nothing at run time.
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class RequiredAttribute : Attribute
{
}
