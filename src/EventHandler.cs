/*
 * Delivers published values to static methods found by reflection, keyed by parameter type. The
 * first Publish calls Init, which scans the executing assembly's exported types for static methods
 * marked with SubscribeEventAttribute that take exactly one parameter. Each one is filed under
 * that parameter's type, in the single list or the normal list according to SingleOnly. Publish
 * then runs the single-list handlers only while the network state is not in game, followed by
 * every normal handler.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public static class EventHandler {
    /// <summary>
    /// Guards Init so the assembly scan runs once; the dictionaries stay null until the first
    /// Publish.
    /// </summary>
    static bool IsInit = false;

    static Dictionary<Type, List<Handler>> Subscribes;
    static Dictionary<Type, List<Handler>> SingleSubscribes;

    delegate void Handler(object obj);
    /// <summary>
    /// Lookup uses the exact static type T, so a subscriber taking a base type or interface is not
    /// called when T is a derived type. Types with no subscribers are skipped silently.
    /// </summary>
    public static void Publish<T>(T data) {
        Init();
        if (!NetworkHandler.Instance.State.IsInGame() && SingleSubscribes.ContainsKey(typeof(T))) {
            foreach (Handler h in SingleSubscribes[typeof(T)]) {
                h(data);
            }
        }
        if (Subscribes.ContainsKey(typeof(T))) {
            foreach (Handler h in Subscribes[typeof(T)]) {
                h(data);
            }
        }
    }

    static void AddSubscriber(bool isSingle, Type type, Handler handler) {
        if (isSingle) {
            if (!SingleSubscribes.ContainsKey(type)) {
                SingleSubscribes[type] = new();
            }
            SingleSubscribes[type].Add(handler);
        } else {
            if (!Subscribes.ContainsKey(type)) {
                Subscribes[type] = new();
            }
            Subscribes[type].Add(handler);
        }
    }

    static void Init() {
        if (IsInit) {
            return;
        }
        IsInit = true;
        Subscribes = new();
        SingleSubscribes = new();

        foreach (Type type in Assembly.GetExecutingAssembly().GetExportedTypes()) {
            foreach (MethodInfo method in type.GetMethods()) {
                SubscribeEventAttribute attribute = method.GetCustomAttribute<SubscribeEventAttribute>();
                if (method.IsStatic && attribute != null) {
                    ParameterInfo[] args = method.GetParameters();
                    if (args.Length == 1) {
                        // The method is invoked with a null target because only static methods
                        // pass the filter; exceptions from a subscriber surface wrapped by
                        // reflection.
                        AddSubscriber(attribute.SingleOnly, args[0].ParameterType, (object data) => {
                            method.Invoke(null, new object[] { data });
                        });
                    }
                }
            }
        }
    }
}
