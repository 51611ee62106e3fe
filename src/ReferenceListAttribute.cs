using System;

/// <summary>
/// Marks a list field whose items are entries of the Store.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReferenceListAttribute : Attribute
{
}
