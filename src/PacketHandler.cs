/*
 * Dispatches packets to static handler methods found by reflection. Init scans the public types of
 * the running assembly for public static methods marked SubscribePacket that take exactly one
 * parameter, and registers each under that parameter's type. Publish looks up the packet's exact
 * runtime type and calls every handler registered for it. Any exception is logged so the remaining
 * handlers still run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = System.Object;

[AttributeUsage(AttributeTargets.Method)]
public class SubscribePacketAttribute : Attribute
{
    
}

public class PacketHandler
{
    public delegate void Handler(Object obj);

    private static Dictionary<Type, List<Handler>> Subscribes;

    public static void Publish(TFMPacket data)
    {
        var type = data.GetType();
        if (!Subscribes.ContainsKey(type))
        {
            return;
        }

        foreach (var handler in Subscribes[type])
        {
            try
            {
                handler(data);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    private static void AddSubscriber(Type type, Handler handler)
    {
        if (!Subscribes.ContainsKey(type))
        {
            Subscribes[type] = new List<Handler>();
        }
        Subscribes[type].Add(handler);
    }

    /// <summary>
    /// Must run before Publish, since it creates the dictionary; calling it again rebuilds the
    /// registry from scratch.
    /// </summary>
    public static void Init()
    {
        Subscribes = new Dictionary<Type, List<Handler>>();
        foreach (var type in Assembly.GetExecutingAssembly().GetExportedTypes())
        {
            var methods = type.GetMethods();
            for (var i = 0; i < methods.Length; i++)
            {
                MethodInfo method = methods[i];
                if (!method.IsStatic)
                {
                    continue;
                }

                var isSubscriber = method.GetCustomAttribute<SubscribePacketAttribute>() != null;
                if (!isSubscriber)
                {
                    continue;
                }

                var parameters = method.GetParameters();
                if (parameters.Length != 1)
                {
                    continue;
                }

                // Lookup is by exact type: a handler taking StartGamePacket receives Publish(new
                // StartGamePacket()), while one taking TFMPacket does not.
                AddSubscriber(parameters[0].ParameterType, (data => method.Invoke(null, new object[] {data})));
            }
        }
    }
}
