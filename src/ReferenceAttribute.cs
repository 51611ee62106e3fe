using System;

/// <summary>
/// Marks a field that points at another entry of the Store (saved with the object graph).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReferenceAttribute : Attribute
{
}
