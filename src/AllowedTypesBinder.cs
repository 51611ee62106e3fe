using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Lets BinaryFormatter build only the given types from bytes that another player sent or a file
/// the player picked; any other type in the stream stops the read with a SerializationException.
/// </summary>
public class AllowedTypesBinder : SerializationBinder
{
    private readonly HashSet<Type> Allowed;

    public AllowedTypesBinder(params Type[] allowed)
    {
        Allowed = new HashSet<Type>(allowed);
    }

    public override Type BindToType(string assemblyName, string typeName)
    {
        var type = Type.GetType(typeName + ", " + assemblyName);
        if (type != null && Allowed.Contains(type))
            return type;
        throw new SerializationException("Unexpected type: " + typeName);
    }
}
